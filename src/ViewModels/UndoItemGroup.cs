using System.Collections.Generic;
using Intromat.Interfaces;
using ReactiveUI;

namespace Intromat.ViewModels
{
    /// <summary>
    /// Several items taken back and applied again as one step. A reactive object, as the group
    /// stack's ActOnEveryObject requires.
    /// </summary>
    public class UndoItemGroup : ReactiveObject, IUndoItem
    {
        private readonly List<IUndoItem> _items = new();

        public UndoItemGroup(IFile file)
        {
            File = file;
        }

        public IFile File { get; }

        public IReadOnlyList<IUndoItem> Items => _items;

        public void Push(IUndoItem item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Takes the items back last first.
        /// </summary>
        public void Undo()
        {
            for (var i = _items.Count - 1; i >= 0; i--)
                _items[i].Undo();
        }

        public void Redo()
        {
            foreach (var item in _items)
                item.Redo();
        }
    }
}
