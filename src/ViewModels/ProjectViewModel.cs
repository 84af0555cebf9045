/*
 * Root of the explorer tree: a project holding its modules, with name, path, expansion, selection
 * and dirty state exposed as notifying properties.
 */
using System.Collections.ObjectModel;
using System.IO;
using Intromat.Interfaces;
using ReactiveUI;

namespace Intromat.ViewModels
{
    public class ProjectViewModel : ReactiveObject, IFile, ITreeItem
    {
        private string _fullPath;
        private bool _isDirty;
        private string _name;
        private bool _isExpanded;

        private bool _isSelected;

        public ObservableCollection<ModuleViewModel> Modules { get; } = new();

        public ProjectViewModel(string name, string fullPath)
        {
            _name = name;
            _fullPath = fullPath;
            // A one-element array containing the project itself, usable as a tree's root
            // collection.
            TreeRoot = new[] { this };
            _isExpanded = true;
        }

        public string FullPath { get => _fullPath; set => this.RaiseAndSetIfChanged(ref _fullPath, value); }
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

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

        public ProjectViewModel[] TreeRoot { get; init; }
        public bool IsDirty { get => _isDirty; set => this.RaiseAndSetIfChanged(ref _isDirty, value); }

        public static ProjectViewModel CreateDefault(MainViewModel mainVm, string fullPath, string name = "Project")
        {
            // Stores the normalized absolute path but places the module beside the given path;
            // e.g. D:\Work\Project1\Project1.iproj puts Module1 at D:\Work\Project1\Module1.
            var project = new ProjectViewModel(name, Path.GetFullPath(fullPath));
            string dir = Path.GetDirectoryName(fullPath);
            // ModuleViewModel.CreateDefault does not register the module with its parent, so it is
            // added to Modules here.
            project.Modules.Add(ModuleViewModel.CreateDefault(mainVm, project, Path.Combine(dir, "Module1")));

            return project;
        }
    }
}
