/*
 * A module is a folder that is its own module, keeps an explicit full path and dirty flag, and
 * moves itself between projects' module lists when its parent changes. CreateDefault builds a
 * starter module with a Main document holding an undeletable entry node, plus a Code shader file.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using DynamicData;
using Intromat.Interfaces;
using Intromat.Nodes;
using ReactiveUI;

namespace Intromat.ViewModels
{
    public class ModuleViewModel : FolderViewModel, IFile
    {
        private bool _isDirty;

        public override string FullPath { get; }
        public bool IsDirty { get => _isDirty; set => this.RaiseAndSetIfChanged(ref _isDirty, value); }

        public ModuleViewModel(ProjectViewModel parent, string name, string fullPath) : base(module: null, parent, name)
        {
            FullPath = fullPath;
            _isExpanded = true;

            // Buffer(2, skip: 1) pairs each parent with the previous one; the initial value alone
            // forms no pair, so only real changes act, and both parents must be projects or the
            // casts throw.
            this.WhenAnyValue(vm => vm.Parent)
                .Buffer(2, skip: 1)
                .Select(b => ( previous: (ProjectViewModel)b[0], current: (ProjectViewModel)b[1] ))
                .Subscribe(t =>
                {
                    t.previous.Modules.Remove(this);
                    if (!t.current.Modules.Contains(this)) t.current.Modules.Add(this);
                });
        }

        public static ModuleViewModel CreateDefault(MainViewModel mainVm, ProjectViewModel parent, string fullPath)
        {
            var module = new ModuleViewModel(parent, Path.GetFileName(fullPath), fullPath);

            var document = DocumentViewModel.CreateDefault(mainVm, module, module, "Main");
            module.Files.Add(document);
            module.Files.Add(ShaderFileViewModel.CreateDefault(mainVm, module, module, "Code"));
            var mainNode = new MainEntryPointNode() { CanBeRemovedByUser = false };
            document.MainNetwork.Nodes.Add(mainNode);

            return module;
        }
    }
}
