using DynamicData;
using Intromat.Interfaces;
using Intromat.ViewModels;

namespace Intromat.Actions.Hierarchy
{
    /// <inheritdoc />
    public class DeleteFolderAction : IUndoItem
    {
        private readonly FolderViewModel _parent;
        private readonly FolderViewModel _folder;

        /// <summary>
        /// A module's parent is the project, so a module given here fails the cast: modules are
        /// deleted with DeleteModuleAction.
        /// </summary>
        public DeleteFolderAction(FolderViewModel folder)
        {
            File = folder.Module;
            _parent = (FolderViewModel)folder.Parent;
            _folder = folder;
        }

        /// <summary>
        /// Removes the folder and closes the tabs of the files it holds.
        /// </summary>
        public void Redo()
        {
            _parent.Folders.Remove(_folder);
            DeleteFileAction.Close(_folder);
        }

        /// <summary>
        /// Puts back the same folder with all it holds; its tabs stay closed.
        /// </summary>
        public void Undo()
        {
            _parent.Folders.Add(_folder);
        }

        public IFile File { get; }
    }
}
