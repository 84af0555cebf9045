/*
 * Tests the undoable actions that create and delete modules, folders and files in a project tree.
 * Each test starts from project P with one module M, both under the temp path. It runs an action's
 * Redo and Undo, often followed by a second Redo, and checks the tree's children afterwards. The
 * file tests also check the main view model's open-file list and active file. Every test checks
 * the action's File, which is the project for module actions and the module for folder and file
 * actions. Tests that need a MainViewModel get one from NewMainViewModel, which skips that class's
 * constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using DynamicData;
using Intromat.Actions.Hierarchy;
using Intromat.Interfaces;
using Intromat.ViewModels;
using ReactiveUI;
using Xunit;

namespace Program.Tests
{
    public class HierarchyActionTests
    {
        /// <summary>
        /// The project file lies in temp/P, and module paths are formed beside it.
        /// </summary>
        private readonly ProjectViewModel _project = new("P", Path.Combine(Path.GetTempPath(), "P", "P.iproj"));
        private readonly ModuleViewModel _module;

        public HierarchyActionTests()
        {
            // A field initializer cannot read _project, so the module is made here instead.
            _module = new ModuleViewModel(_project, "M", Path.Combine(Path.GetTempPath(), "P", "M"));
            _project.Modules.Add(_module);
        }

        /// <summary>
        /// MainViewModel's constructor builds a default project whose entry node needs Direct3D.
        /// The actions use only its open-file list, so the tests make one without running it.
        /// </summary>
        private static MainViewModel NewMainViewModel()
        {
            // GetUninitializedObject gives a zeroed instance without running any constructor.
            var mainVm = (MainViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainViewModel));
            // Runs ReactiveObject's own parameterless constructor on the instance, so the base
            // class state that normal construction sets up exists before the tests set properties.
            typeof(ReactiveObject).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)!.Invoke(mainVm, null);
            // Files has no setter, so the list is written into the auto-property's backing field
            // by reflection; without this step Files would be null.
            typeof(MainViewModel).GetField("<Files>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!
                                 .SetValue(mainVm, new ObservableCollection<FileViewModel>());
            return mainVm;
        }

        [Fact]
        public void CreateModuleAddsAModuleBesideTheProjectFile()
        {
            var action = new CreateModuleAction("N", _project);

            action.Redo();
            var module = _project.Modules[1];
            // The new module's path is the project file's directory plus its name: temp/P/P.iproj
            // gives temp/P/N.
            Assert.Equal(("N", Path.Combine(Path.GetTempPath(), "P", "N")), (module.Name, module.FullPath));
            Assert.Same(_project, module.Parent);
            Assert.Same(_project, action.File);

            action.Undo();
            // Undo removes only the module that Redo added, leaving M.
            Assert.Equal(new[] { _module }, _project.Modules);
            action.Redo();
            // A second Redo adds back the same instance instead of building a new one.
            Assert.Same(module, _project.Modules[1]);
        }

        [Fact]
        public void DeleteModuleUndoPutsItBackAtItsPlace()
        {
            // This module follows M, so Undo must reinsert M at index 0 rather than append it.
            var last = new ModuleViewModel(_project, "Z", "/z");
            _project.Modules.Add(last);
            var action = new DeleteModuleAction(_module);

            action.Redo();
            Assert.Equal(new[] { last }, _project.Modules);
            action.Undo();
            Assert.Equal(new[] { _module, last }, _project.Modules);
            Assert.Same(_project, action.File);
        }

        [Fact]
        public void CreateFolderAddsTheSameSubFolderOnEachRedo()
        {
            var parent = new FolderViewModel(_module, _module, "F");
            _module.Folders.Add(parent);
            var action = new CreateFolderAction("G", _module, parent);

            action.Redo();
            var folder = Assert.IsType<FolderViewModel>(Assert.Single(parent.TreeChildren));
            // The folder's path is worked out through its parent: the module path, then F, then G.
            Assert.Equal(Path.Combine(_module.FullPath, "F", "G"), folder.FullPath);
            Assert.Same(_module, action.File);

            action.Undo();
            Assert.Empty(parent.TreeChildren);
            action.Redo();
            // Redo reuses the folder it made first, and the folder is found in the parent's source
            // list as well as in TreeChildren.
            Assert.Same(folder, Assert.Single(parent.Folders.Items));
        }

        [Fact]
        public void DeleteFolderClosesItsTabsAndUndoBringsBackItsContent()
        {
            var mainVm = NewMainViewModel();
            var folder = new FolderViewModel(_module, _module, "F");
            var subFolder = new FolderViewModel(_module, folder, "G");
            var file = new ShaderFileViewModel(mainVm, _module, folder, "S");
            var inner = new ShaderFileViewModel(mainVm, _module, subFolder, "T");
            var other = new ShaderFileViewModel(mainVm, _module, _module, "A");
            folder.Files.Add(file);
            subFolder.Files.Add(inner);
            folder.Folders.Add(subFolder);
            _module.Folders.Add(folder);
            // F holds file S and sub-folder G, which holds T, while A sits directly in the module.
            // All three are open, and the active file is the nested T.
            mainVm.Files.Add(other);
            mainVm.Files.Add(file);
            mainVm.Files.Add(inner);
            mainVm.ActiveFile = inner;
            var action = new DeleteFolderAction(folder);

            action.Redo();
            Assert.Empty(_module.TreeChildren);
            // Deleting F closes the tabs of files anywhere under it, including the one in the
            // nested sub-folder, and leaves A open.
            Assert.Same(other, Assert.Single(mainVm.Files));
            // The active file was inside the deleted folder, so no file stays active.
            Assert.Null(mainVm.ActiveFile);
            action.Undo();
            Assert.Same(folder, Assert.Single(_module.TreeChildren));
            // The sub-folder was added after S yet comes first, which shows that TreeChildren
            // lists folders before files.
            Assert.Equal(new ITreeItem[] { subFolder, file }, folder.TreeChildren);
            Assert.Same(_module, action.File);
        }

        [Fact]
        public void CreateFileOpensItAndUndoClosesIt()
        {
            var mainVm = NewMainViewModel();
            var file = new ShaderFileViewModel(mainVm, _module, _module, "S");
            var action = new CreateFileAction(mainVm, file, _module, _module);

            action.Redo();
            Assert.Same(file, Assert.Single(_module.TreeChildren));
            Assert.Same(file, Assert.Single(mainVm.Files));
            // Creating a file also opens it as a tab and makes it the active file.
            Assert.Same(file, mainVm.ActiveFile);

            action.Undo();
            Assert.Empty(_module.TreeChildren);
            Assert.Empty(mainVm.Files);
            Assert.Null(mainVm.ActiveFile);
            Assert.Same(_module, action.File);
        }

        [Fact]
        public void DeleteFileClosesItsTabAndUndoPutsItBack()
        {
            var mainVm = NewMainViewModel();
            var other = new ShaderFileViewModel(mainVm, _module, _module, "A");
            var file = new ShaderFileViewModel(mainVm, _module, _module, "S");
            _module.Files.AddRange(new[] { other, file });
            mainVm.Files.Add(other);
            mainVm.Files.Add(file);
            // The active file is the one that is not deleted.
            mainVm.ActiveFile = other;
            var action = new DeleteFileAction(file);

            action.Redo();
            Assert.Same(other, Assert.Single(_module.TreeChildren));
            Assert.Same(other, Assert.Single(mainVm.Files));
            // Deleting a file that is not active leaves the active file unchanged.
            Assert.Same(other, mainVm.ActiveFile);

            action.Undo();
            // Undo puts the file back after A, at its old place.
            Assert.Equal(new FileViewModel[] { other, file }, _module.TreeChildren);
            Assert.Same(_module, action.File);
        }
    }
}
