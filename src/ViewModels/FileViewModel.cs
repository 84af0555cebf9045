using System.IO;
using Intromat.Interfaces;
using ReactiveUI;

namespace Intromat.ViewModels
{
    /// <summary>
    /// Handles basic functionality of any file.
    /// </summary>
    public abstract class FileViewModel : ReactiveObject, ITreeItem, IFile
    {
        public abstract ReactiveObject CurrentViewModel { get; }
        /// <summary>
        /// Is the item expanded in the ui.
        /// </summary>
        private bool _isExpanded;

        /// <summary>
        /// Is the item selected in the ui.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// We better know the parent file node in case we have to react to node moving to a different folder.
        /// </summary>
        private readonly FolderViewModel _parent;

        /// <summary>
        /// The module the file belongs to.
        /// </summary>
        private readonly ModuleViewModel _module;

        /// <summary>
        /// Name of the file without the extension.
        /// </summary>
        private string _name;

        /// <summary>
        /// True if file has been modified since last saving. False if the model represents the saved file.
        /// </summary>
        private bool _isDirty;
        
        /// <summary>
        /// String describing what format (extension) the file was saved in.
        /// </summary>
        private readonly string _extension;

        /// <summary>
        /// FullPath is worked out on every read from the parent's current path. For example, with
        /// parent path "a/b", name "x" and extension "y", it gives "a/b/x.y".
        /// </summary>
        public string FullPath => Path.Combine(_parent.FullPath, _name + "." + _extension);


        /// <summary>
        /// The parent, module and extension are fixed here; only the name can change later.
        /// </summary>
        public FileViewModel(ModuleViewModel module, FolderViewModel parent, string name, string extension)
        {
            _extension = extension;
            _module = module;
            _parent = parent;
            _name = name;
        }
        
        public bool IsExpanded
        {
            get => _isExpanded;
            set => this.RaiseAndSetIfChanged(ref _isExpanded, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => this.RaiseAndSetIfChanged(ref _isSelected, value);
        }

        /// <summary>
        /// This is virtual, so subclasses can extend rename behaviour; undo uses this property to
        /// change the name.
        /// </summary>
        public virtual string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        public FolderViewModel Parent
        {
            get => _parent;
        }

        public ModuleViewModel Module
        {
            get => _module;
        }

        /// <summary>
        /// Views can bind to IsDirty; it is raised only when its value actually changes.
        /// </summary>
        public bool IsDirty
        {
            get => _isDirty;
            set => this.RaiseAndSetIfChanged(ref _isDirty, value);
        }
    }
}
