using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Intromat.Actions.Hierarchy;
using Intromat.Interfaces;
using ReactiveUI;

namespace Intromat.ViewModels
{
    /// <summary>
    /// Handles selecting and manipulating files and folders.
    /// </summary>
    public class ExplorerViewModel : ReactiveObject
    {
        /// <summary>
        /// The tree root is a list of projects.
        /// </summary>
        public ObservableCollection<ProjectViewModel> TreeRoot { get; } = new ObservableCollection<ProjectViewModel>();
        /// <summary>
        /// User can switch between different projects.
        /// The root will have many project nodes
        /// </summary>
        public ExplorerViewModel(MainViewModel mainVm)
        {
            _mainVm = mainVm;

            // The options will be available only when what we want to act on exists.
            var hasProject = this.WhenAnyValue(vm => vm.CurrentProject)
                .Select(p => p != null);
            var hasModule = this.WhenAnyValue(vm => vm.CurrentModule)
                .Select(p => p != null);
            var hasFolder = this.WhenAnyValue(vm => vm.CurrentFolder)
                .Select(p => p != null);
            var hasFile = this.WhenAnyValue(vm => vm.CurrentFile)
                .Select(p => p != null); 

            // Enabled only while CurrentProject is non-null; the dialog returns null on cancel,
            // and then no action is recorded.
            NewModule = ReactiveCommand.CreateFromTask(async () =>
            {
                var name = await mainVm.SelectName.Handle("Enter the new module's name:");
                if(name != null) mainVm.UndoRedo.Execute(new CreateModuleAction(name, CurrentProject));
            },hasProject);
            
            // The old name is read when the action is built, so undo restores the name the module
            // had at that moment.
            RenameModule = ReactiveCommand.CreateFromTask(async () =>
            {
                var newName = await mainVm.SelectName.Handle("Enter the module's new name:");
                // The module is passed twice because it is both the owning module and the object
                // whose Name is changed.
                if(newName != null) mainVm.UndoRedo.Execute(new UndoItem<ModuleViewModel,string>(CurrentModule,CurrentModule, vm => vm.Name, CurrentModule.Name,newName));
            },hasModule);
            
            // Runs synchronously; CreateFromTask is used only so all commands share the same
            // command type.
            DeleteModule = ReactiveCommand.CreateFromTask(() =>
            {
                mainVm.UndoRedo.Execute(new DeleteModuleAction(CurrentModule));
                return Task.CompletedTask;
            },hasModule);

            // Selecting a module also sets CurrentFolder to that module, so a module acts as its
            // own top-level folder here.
            NewModuleFolder = ReactiveCommand.CreateFromTask(async () =>
            {
                
                var name = await mainVm.SelectName.Handle("Enter the new folder's name:");
                // The module is passed both as the owning module and as the parent folder.
                if(name != null) mainVm.UndoRedo.Execute(new CreateFolderAction(name, CurrentModule,CurrentModule));
            }, hasModule);

            NewSubFolder = ReactiveCommand.CreateFromTask(async () =>
            {
                
                var name = await mainVm.SelectName.Handle("Enter the new folder's name:");
                // CurrentFolder.Module supplies the owning module, and CurrentFolder is the parent
                // of the new folder.
                if(name != null) mainVm.UndoRedo.Execute(new CreateFolderAction(name, CurrentFolder.Module,CurrentFolder));
            },hasFolder);
            
            RenameFolder = ReactiveCommand.CreateFromTask(async () =>
            {
                var newName = await mainVm.SelectName.Handle("Enter the folder's new name:");
                if(newName != null)
                {
                    // The name is captured before Execute runs, so undo gets the value from before
                    // the rename.
                    var previousName = CurrentFolder.Name;
                    mainVm.UndoRedo.Execute(new UndoItem<FolderViewModel, string>(CurrentFolder.Module, CurrentFolder,
                                                                                  vm => vm.Name, previousName, newName));
                }
            },hasFolder);

            DeleteFolder = ReactiveCommand.CreateFromTask(() =>
            {
                mainVm.UndoRedo.Execute(new DeleteFolderAction(CurrentFolder));
                return Task.CompletedTask;
            },hasFolder);

            // Enabled by the folder selection, not the file selection, because the new file goes
            // into CurrentFolder.
            NewFile = ReactiveCommand.CreateFromTask(async () =>
            {
                // The dialog returns a factory rather than a file, or null on cancel; nothing is
                // built until the user confirms.
                var result = await mainVm.SelectTypeAndFileName.Handle(Unit.Default);
                if (result != null)
                {
                    // The file object is made once here, so undo and redo act on this same
                    // instance.
                    var newFile = result();
                    mainVm.UndoRedo.Execute(new CreateFileAction(mainVm, newFile, CurrentFolder.Module, CurrentFolder));
                } 
            },hasFolder);
            
            RenameFile = ReactiveCommand.CreateFromTask(async () =>
            {
                var newName = await mainVm.SelectName.Handle("Enter the graph's new name:");
                if(newName != null)
                {
                    // The name is captured before the rename so that undo can restore it.
                    var previousName = CurrentFile.Name;
                    mainVm.UndoRedo.Execute(new UndoItem<FileViewModel, string>(CurrentFile.Module, CurrentFile,
                                                                                file => file.Name, previousName, newName));
                }
            }, hasFile);

            // This reads CurrentFile when the command runs; selection changes made earlier decide
            // which file is deleted.
            DeleteFile = ReactiveCommand.CreateFromTask(() =>
            {
                mainVm.UndoRedo.Execute(new DeleteFileAction(CurrentFile));
                return Task.CompletedTask;
            },hasFile);
        }

        /// <summary>
        /// Create a new module in the current project.
        /// </summary>
        public ReactiveCommand<Unit, Unit> NewModule { get; set; }

        /// <summary>
        /// Rename the current module.
        /// </summary>
        public ReactiveCommand<Unit, Unit> RenameModule { get; set; }

        /// <summary>
        /// Delete the current module.
        /// </summary>
        public  ReactiveCommand<Unit,Unit> DeleteModule { get; set; }

        /// <summary>
        /// Create new folder in the module's root folder.
        /// </summary>
        public ReactiveCommand<Unit, Unit> NewModuleFolder { get; set; }

        /// <summary>
        /// Create a new subfolder of the current folder.
        /// </summary>
        public ReactiveCommand<Unit, Unit> NewSubFolder { get; set; }

        /// <summary>
        /// Rename the current folder.
        /// </summary>
        public ReactiveCommand<Unit, Unit> RenameFolder { get; set; }

        /// <summary>
        /// Delete the current folder.
        /// </summary>
        public ReactiveCommand<Unit, Unit> DeleteFolder { get; set; }

        /// <summary>
        /// Create a new file in the current folder.
        /// </summary>
        public ReactiveCommand<Unit, Unit> NewFile { get; set; }

        /// <summary>
        /// Rename the current file.
        /// </summary>
        public ReactiveCommand<Unit, Unit> RenameFile { get; set; }

        /// <summary>
        /// Delete the current file.
        /// </summary>
        public ReactiveCommand<Unit, Unit> DeleteFile { get; set; }

        private ModuleViewModel _currentModule;
        private ProjectViewModel _currentProject;
        private FolderViewModel _currentFolder;
        private FileViewModel _currentFile;
        private readonly MainViewModel _mainVm;

        /// <summary>
        /// Current project is the currently selected project which contains a module, which contains a tree of folders, which contain files.
        /// </summary>
        public ProjectViewModel CurrentProject
        {
            get => _currentProject;
            // The notification fires only when the reference changes, so the enable flags for the
            // commands update only then.
            set => this.RaiseAndSetIfChanged(ref _currentProject, value);
        }

        /// <summary>
        /// Current module is the module in which we want change the selection witin (but top-level folder).
        /// </summary>
        public ModuleViewModel CurrentModule
        {
            get => _currentModule;
            // Setting the module always replaces CurrentFolder, even when the module is the same,
            // so any subfolder selection is dropped.
            set
            {
                // Whenever the user selects a module, we start working with the top-level folder.
                this.RaiseAndSetIfChanged(ref _currentModule, value);
                // This works because a module is a FolderViewModel; a null module clears
                // CurrentFolder and disables the folder commands.
                CurrentFolder = _currentModule;
            }
        }

        /// <summary>
        /// Current folder is the folder we want to operate on.
        /// </summary>
        public FolderViewModel CurrentFolder
        {
            get => _currentFolder;
            set => this.RaiseAndSetIfChanged(ref _currentFolder, value);
        }

        /// <summary>
        /// Current file is the file we want to manipulate.
        /// </summary>
        public FileViewModel CurrentFile
        {
            get => _currentFile;
            set => this.RaiseAndSetIfChanged(ref _currentFile, value);
        }
        
        public MainViewModel MainViewModel
        {
            get => _mainVm;
        }
    }
}
