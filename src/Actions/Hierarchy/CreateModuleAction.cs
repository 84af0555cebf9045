using System.IO;
using Intromat.Interfaces;
using Intromat.ViewModels;

namespace Intromat.Actions.Hierarchy
{
    /// <inheritdoc />
    public class CreateModuleAction : IUndoItem
    {
        private readonly ProjectViewModel _project;
        private readonly ModuleViewModel _module;

        /// <summary>
        /// The module is made once, as a folder of that name beside the project file, and starts
        /// empty.
        /// </summary>
        public CreateModuleAction(string name, ProjectViewModel project)
        {
            File = project;
            _project = project;
            _module = new ModuleViewModel(project, name, Path.Combine(Path.GetDirectoryName(project.FullPath)!, name));
        }

        public void Redo()
        {
            _project.Modules.Add(_module);
        }

        public void Undo()
        {
            _project.Modules.Remove(_module);
        }

        public IFile File { get; }
    }
}
