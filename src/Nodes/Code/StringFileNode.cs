/*
 * A graph node that outputs a file's text as a string literal and re-reads the file when it
 * changes. The Path input, combined with the full path of the document's parent, gives FullPath.
 * When that file exists, a file-system watcher is made for its folder. Each new watcher disposes
 * the previous one and yields a stream of contents, and Switch keeps only the latest stream on the
 * Contents output. The path editor's value is what is saved to and loaded from the model.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using DynamicData;
using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using Intromat.ViewModels.Previews;
using Intromat.Views;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.Utilities;
using ReactiveUI;
using RxFileSystemWatcher;
using Splat;

namespace Intromat.Nodes.Code
{
    /// <inheritdoc />
    /// <summary>
    ///     Creates a string value from a file.
    /// </summary>
    public class StringFileNode : CodeGenNodeViewModel
    {
        static StringFileNode()
        {
            // Registers the shared node view for this type when the class is first used.
            Locator.CurrentMutable.Register(() => new CodeGenNodeView(), typeof(IViewFor<StringFileNode>));
        }

        private readonly ObservableAsPropertyHelper<ObservableFileSystemWatcher?> _fileWatcher;
        private readonly ObservableAsPropertyHelper<string> _fullPath;

        /// <summary>
        /// Edits the Path input's value; it is also the value saved to and loaded from the model.
        /// </summary>
        public StringValueEditorViewModel PathEditor { get; } = new();

        public StringFileNode() : base(NodeType.Literal)
        {
            Name = "String (file)";

            Path = new CodeGenInputViewModel<string>(EPortType.String)
            {
                Name = "Path",
                Editor = PathEditor
            };
            Inputs.Add(Path);

            Contents = new CodeGenOutputViewModel<ITypedExpression<string>>(EPortType.String)
            {
                Name = "Contents"
            };
            var stringPreview = new StringPreviewViewModel();
            Preview = stringPreview;

            // Starts as empty, then recomputes when the node gets a parent network or the path
            // changes. A null parent or path emits nothing, so the last FullPath stays.
            _fullPath = this.WhenAnyValue(vm => vm.Parent, vm => vm.Path.Value)
                .Where(pair => pair.Item1 != null && pair.Item2 != null)
                .Select(pair => System.IO.Path.Combine(
                    ((CodeGenNetworkViewModel) pair.Item1).Document.Parent.FullPath, pair.Item2))
                .StartWith(string.Empty)
                .ToProperty(this, vm => vm.FullPath);

            // A path that names no existing file makes no watcher, so the previous watcher stays;
            // each watcher covers the file's whole folder.
            _fileWatcher = this.WhenAnyValue(vm => vm.FullPath)
                .Where(File.Exists)
                .Select(path => new ObservableFileSystemWatcher(c => c.Path = System.IO.Path.GetDirectoryName(path)))
                .ToProperty(this, vm => vm.FileWatcher);

            // Pairs each watcher with the one before it, so the old watcher is disposed when it is
            // replaced.
            Contents.Value = this.WhenAnyValue(vm => vm.FileWatcher)
                .PairWithPreviousValue()
                .Select(pair =>
                {
                    var (previous, current) = pair;
                    previous?.Dispose();

                    // When a watcher exists, the preview shows the Path text, not the file
                    // contents.
                    if (current != null)
                    {
                        // Update the preview
                        stringPreview.Value = Path.Value;

                        // The folder watcher reports every file there, so events are filtered to
                        // the current FullPath.
                        var changedObservable = current.Changed
                            .Where(e => e.FullPath == FullPath);
                        var renamedObservable = current.Renamed
                            .Where(e => e.FullPath == FullPath);

                        // Throttle folds a burst of events from one save into a single read, 100
                        // ms after the last event. A read that fails (the file is gone or still
                        // locked) is skipped, so the stream stays open for the next event.
                        // StartWith emits the current contents as soon as the stream is subscribed.
                        var observable = renamedObservable.Merge(changedObservable)
                            .Throttle(TimeSpan.FromMilliseconds(100))
                            .SelectMany(_ => Observable.Defer(() => Observable.Return(new StringLiteralValue
                            {
                                Value = File.ReadAllText(FullPath)
                            })).Catch<StringLiteralValue, IOException>(_ => Observable.Empty<StringLiteralValue>()))
                            .StartWith(new StringLiteralValue
                            {
                                Value = File.ReadAllText(FullPath)
                            });

                        // Watching begins here, once the event streams are set up.
                        current.Start();
                        return observable;
                    }
                    else
                    {
                        // The file doesn't exist (e.g. because the path is empty)
                        // So clear the preview
                        stringPreview.Value = string.Empty;

                        // Empty keeps the output silent while there is no watcher, which is the
                        // case until an existing file is found.
                        return Observable.Empty<StringLiteralValue>();
                    }
                })
                .Switch();

            Outputs.Add(Contents);
        }

        public ObservableFileSystemWatcher? FileWatcher => _fileWatcher.Value;

        /// <summary>
        /// Empty until both a parent and a path are set.
        /// </summary>
        public string FullPath => _fullPath.Value;

        public ValueNodeInputViewModel<string> Path { get; }
        public ValueNodeOutputViewModel<ITypedExpression<string>> Contents { get; }

        public override NodeModelBase? CreateModel()
        {
            return new StringFileModel();
        }

        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);
            var stringFileModel = (StringFileModel) model;

            PathEditor.Value = stringFileModel.Value;
        }

        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);
            var stringFileModel = (StringFileModel) model;

            stringFileModel.Value = PathEditor.Value;
        }
    }
}
