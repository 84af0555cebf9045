using DynamicData;
using Intromat.Interfaces;
using Intromat.ViewModels;

namespace Intromat.Actions.Hierarchy
{
    /// <inheritdoc />
    public class DeleteFileAction : IUndoItem
    {
        private readonly FileViewModel _file;
        private readonly MainViewModel _mainVm;

        /// <summary>
        /// The open-file list is reached through the file's own main view model.
        /// </summary>
        public DeleteFileAction(FileViewModel file)
        {
            File = file.Module;
            _file = file;
            _mainVm = MainViewModelOf(file);
        }

        /// <summary>
        /// Removes the file from its folder and closes its tab if it is open.
        /// </summary>
        public void Redo()
        {
            _file.Parent.Files.Remove(_file);
            Close(_mainVm, _file);
        }

        /// <summary>
        /// Puts the same file back; its tab stays closed.
        /// </summary>
        public void Undo()
        {
            _file.Parent.Files.Add(_file);
        }

        public IFile File { get; }

        /// <summary>
        /// Closes the file's tab; an active file that is closed leaves no file active.
        /// </summary>
        internal static void Close(MainViewModel mainVm, FileViewModel file)
        {
            mainVm.Files.Remove(file);
            if (mainVm.ActiveFile == file) mainVm.ActiveFile = null!;
        }

        /// <summary>
        /// Closes the tabs of every file in the folder and its subfolders.
        /// </summary>
        internal static void Close(FolderViewModel folder)
        {
            foreach (var file in folder.Files.Items) Close(MainViewModelOf(file), file);
            foreach (var subFolder in folder.Folders.Items) Close(subFolder);
        }

        private static MainViewModel MainViewModelOf(FileViewModel file) =>
            file is DocumentViewModel document ? document.MainViewModel : ((ShaderFileViewModel)file).MainViewModel;
    }
}
