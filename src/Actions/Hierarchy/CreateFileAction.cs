using DynamicData;
using Intromat.Interfaces;
using Intromat.ViewModels;

namespace Intromat.Actions.Hierarchy
{
    /// <inheritdoc />
    public class CreateFileAction : IUndoItem
    {
        private readonly MainViewModel _mainVm;
        private readonly FileViewModel _file;
        private readonly FolderViewModel _folder;

        public CreateFileAction(MainViewModel mainVm, FileViewModel file, ModuleViewModel module, FolderViewModel folder)
        {
            File = module;
            _mainVm = mainVm;
            _file = file;
            _folder = folder;
        }

        /// <summary>
        /// Adds the file to its folder and opens it.
        /// </summary>
        public void Redo()
        {
            _folder.Files.Add(_file);
            _mainVm.Files.Add(_file);
            _mainVm.ActiveFile = _file;
        }

        /// <summary>
        /// Removes the file from its folder and closes its tab if it is open.
        /// </summary>
        public void Undo()
        {
            _folder.Files.Remove(_file);
            DeleteFileAction.Close(_mainVm, _file);
        }

        public IFile File { get; }
    }
}
