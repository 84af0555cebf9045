/*
 * Tests ProjectSerializer by saving a module tree to disk and loading it back with LoadModule.
 * Each test gets a unique temp directory, which Dispose deletes recursively, and a three-level
 * tree with one shader file per level. Describe flattens a tree into folder paths and path=source
 * strings, so a saved tree and its reloaded copy can be compared as string sequences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DynamicData;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Xunit;

namespace Program.Tests
{
    public class ProjectSerializerTests : IDisposable
    {
        /// <summary>
        /// xunit creates a new instance for each test, so the Guid gives every test its own
        /// directory.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "intromat-" + Guid.NewGuid());
        private readonly ProjectViewModel _project;
        private readonly ModuleViewModel _module;
        private readonly FolderViewModel _sub;
        private readonly FolderViewModel _deep;

        /// <summary>
        /// A module holding a shader file and a sub-folder, which holds a shader file and a
        /// sub-folder of its own.
        /// </summary>
        public ProjectSerializerTests()
        {
            _project = new ProjectViewModel("P", Path.Combine(_directory, "P.iproj"));
            _module = new ModuleViewModel(_project, "M", Path.Combine(_directory, "M"));
            _sub = new FolderViewModel(_module, _module, "Sub");
            _deep = new FolderViewModel(_module, _sub, "Deep");
            _module.Files.Add(new ShaderFileViewModel(null!, _module, _module, "Top") { Source = "top" });
            _sub.Files.Add(new ShaderFileViewModel(null!, _module, _sub, "Inner") { Source = "inner" });
            _deep.Files.Add(new ShaderFileViewModel(null!, _module, _deep, "Leaf") { Source = "leaf" });
            _sub.Folders.Add(_deep);
            _module.Folders.Add(_sub);
        }

        /// <summary>
        /// Both tests save first, so the directory exists by the time it is deleted;
        /// Directory.Delete throws for a directory that is missing.
        /// </summary>
        public void Dispose() => Directory.Delete(_directory, true);

        /// <summary>
        /// Every folder and file of the tree, as its path (worked out through the parents) with each
        /// shader's source.
        /// </summary>
        private static IEnumerable<string> Describe(FolderViewModel folder) =>
            folder.TreeChildren.SelectMany(child => child switch
            {
                FolderViewModel sub => Describe(sub).Prepend(sub.FullPath),
                ShaderFileViewModel shader => new[] { shader.FullPath + "=" + shader.Source },
                _ => throw new NotSupportedException()
            });

        /// <summary>
        /// The module is reloaded from the path it was saved to, under the same project.
        /// </summary>
        private Task<ModuleViewModel> Reload() => ProjectSerializer.LoadModule(null!, _project, _module.FullPath);

        [Fact]
        public async Task SavedModuleLoadsBackAsTheSameTree()
        {
            await ProjectSerializer.SaveModel(_module);

            var loaded = await Reload();

            Assert.Equal(Describe(_module), Describe(loaded));
            // Folders map to subdirectories, and each shader is stored as its name plus .hlsl.
            Assert.Contains(Path.Combine(_directory, "M", "Sub", "Deep", "Leaf.hlsl") + "=leaf", Describe(loaded));
        }

        [Fact]
        public async Task SaveRemovesWhatTheTreeNoLongerHolds()
        {
            await ProjectSerializer.SaveModel(_module);
            // notes.txt is a file that the tree knows nothing about.
            File.WriteAllText(Path.Combine(_module.FullPath, "notes.txt"), "kept");
            // The module holds only Top directly, so Single removes it.
            _module.Files.Remove(_module.Files.Items.Single());
            // After the rename, the tree no longer has a folder named Deep, so the second save has
            // to remove that directory.
            _deep.Name = "Renamed";

            await ProjectSerializer.SaveModel(_module);
            var loaded = await Reload();

            Assert.Equal(Describe(_module), Describe(loaded));
            // The stale Deep directory is removed, but notes.txt is left in place.
            Assert.False(Directory.Exists(Path.Combine(_module.FullPath, "Sub", "Deep")));
            Assert.True(File.Exists(Path.Combine(_module.FullPath, "notes.txt")));
        }
    }
}
