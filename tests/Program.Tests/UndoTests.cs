using Intromat.ViewModels;
using Xunit;

namespace Program.Tests
{
    public class UndoTests
    {
        private static ModuleViewModel NewModule(string name) => new(new ProjectViewModel("P", "/p/P.iproj"), name, "/p/" + name);

        [Fact]
        public void UndoItemSetsTheNewValueOnRedoAndTheOldOnUndo()
        {
            var module = NewModule("A");
            var item = new UndoItem<ModuleViewModel, string>(module, module, vm => vm.Name, "A", "B");

            item.Redo();
            Assert.Equal("B", module.Name);
            item.Undo();
            Assert.Equal("A", module.Name);
            Assert.Same(module, item.File);
        }

        [Fact]
        public void UndoItemRenamesThroughTheOverridingSetter()
        {
            var module = NewModule("M");
            FileViewModel document = new DocumentViewModel(null!, module, module, "Old");
            var item = new UndoItem<FileViewModel, string>(module, document, file => file.Name, "Old", "New");

            item.Redo();

            // DocumentViewModel's override keeps the main network's name in step.
            Assert.Equal("New", ((DocumentViewModel)document).MainNetwork.Name);
        }

        [Fact]
        public void GroupUndoesLastFirstAndRedoesInOrder()
        {
            var module = NewModule("A");
            var group = new UndoItemGroup(module);
            group.Push(new UndoItem<ModuleViewModel, string>(module, module, vm => vm.Name, "A", "B"));
            group.Push(new UndoItem<ModuleViewModel, string>(module, module, vm => vm.Name, "B", "C"));

            group.Redo();
            Assert.Equal("C", module.Name);
            group.Undo();
            Assert.Equal("A", module.Name);
        }
    }
}
