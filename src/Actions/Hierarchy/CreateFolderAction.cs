/*
 * Creates one folder under a parent as an undoable step. The folder view model is built once in
 * the constructor, Redo adds that instance to the parent's folder list, and Undo removes it.
 */
using DynamicData;
using Intromat.Interfaces;
using Intromat.ViewModels;

namespace Intromat.Actions.Hierarchy
{
    /// <inheritdoc />
    public class CreateFolderAction : IUndoItem
    {
        private readonly FolderViewModel _parent;
        private readonly FolderViewModel _folder;

        /// <summary>
        /// The parent is the module itself for a top-level folder.
        /// </summary>
        public CreateFolderAction(string name, ModuleViewModel module, FolderViewModel parent)
        {
            File = module;
            _parent = parent;
            // Built here rather than in Redo, so a redo after an undo restores the same folder
            // with its contents.
            _folder = new FolderViewModel(module, parent, name);
        }

        public void Redo()
        {
            _parent.Folders.Add(_folder);
        }

        public void Undo()
        {
            _parent.Folders.Remove(_folder);
        }

        public IFile File { get; }
    }
}
