/*
 * Undo/redo history built on DynamicData source lists used as stacks, with the last element as the
 * top. Edits enter through Execute or Record. While a group is open, items collect in the
 * innermost UndoItemGroup, and PopGroup records the finished group as one item. CurrentUndoItem
 * and CurrentRedoItem follow the stack tops and decide whether UndoCommand and RedoCommand can
 * run. Nothing is recorded unless Recording is true, and Undo and Redo switch it off while they
 * replay.
 */
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using DynamicData;
using ReactiveUI;
using Intromat.Interfaces;

namespace Intromat.ViewModels
{
    public class UndoRedoViewModel : ReactiveObject
    {
        private readonly ObservableAsPropertyHelper<IUndoItem?> _currentRedoItem;
        private readonly ObservableAsPropertyHelper<IUndoItem?> _currentUndoItem;
        private UndoItemGroup? _currentGroup;

        public UndoRedoViewModel()
        {
            GroupStack = new SourceList<UndoItemGroup>();
            UndoStack = new SourceList<IUndoItem>();
            RedoStack = new SourceList<IUndoItem>();

            // Adding a group makes it current. Removing one falls back to the last remaining
            // group, or to null, so groups nest like a stack.
            GroupStack.Connect().ActOnEveryObject(g => CurrentGroup = g, _ => CurrentGroup = GroupStack.Count > 0 ? GroupStack.Items.ElementAt(GroupStack.Count - 1) : null);

            // Recomputed on each count change: the top of the stack, or null when it is empty.
            _currentUndoItem = this.WhenAnyObservable(vm => vm.UndoStack.CountChanged).Select(_ => UndoStack.Count > 0 ? UndoStack.Items.ElementAt(UndoStack.Count - 1) : null).ToProperty(this, vm => vm.CurrentUndoItem);
            _currentRedoItem = this.WhenAnyObservable(vm => vm.RedoStack.CountChanged).Select(_ => RedoStack.Count > 0 ? RedoStack.Items.ElementAt(RedoStack.Count - 1) : null).ToProperty(this, vm => vm.CurrentRedoItem);

            // Each command is enabled only while its stack has a top item.
            UndoCommand = ReactiveCommand.Create(Undo, this.WhenAnyValue(vm => vm.CurrentUndoItem).Select(i => i != null));
            RedoCommand = ReactiveCommand.Create(Redo, this.WhenAnyValue(vm => vm.CurrentRedoItem).Select(i => i != null));
        }
        
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> RedoCommand { get; }

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> UndoCommand { get; }

        public ISourceList<UndoItemGroup> GroupStack { get; }

        public UndoItemGroup? CurrentGroup
        {
            get => _currentGroup;
            set => this.RaiseAndSetIfChanged(ref _currentGroup, value);
        }

        public ISourceList<IUndoItem> UndoStack { get; }

        public IUndoItem? CurrentUndoItem => _currentUndoItem.Value;

        public ISourceList<IUndoItem> RedoStack { get; }

        public IUndoItem? CurrentRedoItem => _currentRedoItem.Value;

        public bool Recording { get; set; }

        public void Record(IUndoItem item)
        {
            // Calls made while Recording is false are dropped.
            if (!Recording)
                return;

            // Inside an open group the item joins that group, and the redo stack is left unchanged
            // until the group is recorded.
            if (CurrentGroup != null)
            {
                CurrentGroup.Push(item);
            }
            else
            {
                UndoStack.Add(item);
                // A fresh edit makes the redo history invalid.
                RedoStack.Clear();
                // Asks WPF to re-query CanExecute on bound commands.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public void PushGroup(IFile file) => GroupStack.Add(new UndoItemGroup(file));

        public void PopGroup()
        {
            var group = CurrentGroup;
            // Needs an earlier PushGroup.
            Debug.Assert(group != null);
            GroupStack.RemoveAt(GroupStack.Count - 1);
            // Empty groups are discarded. A non-empty group goes into the enclosing group, if
            // there is one, or onto the undo stack, and only while Recording is on.
            if (group.Items.Count > 0) Record(group);
        }

        public void Execute(IUndoItem item)
        {
            // Applies the change first, marks its file dirty, and then records it.
            item.Redo();
            item.File.IsDirty = true;
            Record(item);
        }

        public void Purge(IFile file)
        {
            // Drops the given file's items. Walking backwards keeps the indices valid across
            // RemoveAt.
            UndoStack.Edit(list =>
            {
                for (var i = list.Count - 1; i >= 0; i--)
                    if (list[i].File == file)
                        list.RemoveAt(i);
            });
            RedoStack.Edit(list =>
            {
                for (var i = list.Count - 1; i >= 0; i--)
                    if (list[i].File == file)
                        list.RemoveAt(i);
            });
            CommandManager.InvalidateRequerySuggested();
        }

        public void Undo()
        {
            var item = CurrentUndoItem;
            Debug.Assert(item != null);
            // The item is popped before it is replayed, so CurrentUndoItem moves to the next one
            // down.
            UndoStack.RemoveAt(UndoStack.Count - 1);

            var orgRecording = Recording;
            // Recording is paused so that changes made while undoing are not recorded as new
            // items. The previous state is restored afterwards.
            if (orgRecording) Recording = false;
            item.Undo();
            item.File.IsDirty = true;
            if (orgRecording) Recording = true;

            // The undone item becomes the redo top, ready for Redo.
            RedoStack.Add(item);

            CommandManager.InvalidateRequerySuggested();
        }

        public void Redo()
        {
            var item = CurrentRedoItem;
            Debug.Assert(item != null);
            // Mirror of Undo: pop from redo, replay with recording paused, then push onto undo
            // without clearing the redo stack.
            RedoStack.RemoveAt(RedoStack.Count - 1);

            var orgRecording = Recording;
            if (orgRecording) Recording = false;
            item.Redo();
            item.File.IsDirty = true;
            if (orgRecording) Recording = true;

            UndoStack.Add(item);
            
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
