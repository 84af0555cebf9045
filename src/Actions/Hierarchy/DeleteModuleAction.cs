using Intromat.Interfaces;
using Intromat.ViewModels;

namespace Intromat.Actions.Hierarchy
{
    /// <inheritdoc />
    public class DeleteModuleAction : IUndoItem
    {
        private readonly ProjectViewModel _project;
        private readonly ModuleViewModel _module;
        private int _index;

        /// <summary>
        /// The module keeps its Parent: setting it would move the module to another project.
        /// </summary>
        public DeleteModuleAction(ModuleViewModel module)
        {
            _project = (ProjectViewModel)module.Parent;
            File = _project;
            _module = module;
        }

        /// <summary>
        /// Removes the module and closes the tabs of the files it holds.
        /// </summary>
        public void Redo()
        {
            _index = _project.Modules.IndexOf(_module);
            _project.Modules.RemoveAt(_index);
            DeleteFileAction.Close(_module);
        }

        /// <summary>
        /// Puts the same module back where it was; its tabs stay closed.
        /// </summary>
        public void Undo()
        {
            _project.Modules.Insert(_index, _module);
        }

        public IFile File { get; }
    }
}
