/*
 * Tests UndoItem and UndoItemGroup. An UndoItem sets one property, chosen by a selector, to its
 * new value on Redo and back to its old value on Undo. An UndoItemGroup redoes its items in push
 * order and undoes them in reverse order. NewModule gives each test a module under a new project.
 */
using System.Collections.Generic;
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
            // The arguments are the owning file, the target, the property selector, the old value
            // "A" and the new value "B".
            var item = new UndoItem<ModuleViewModel, string>(module, module, vm => vm.Name, "A", "B");

            item.Redo();
            Assert.Equal("B", module.Name);
            item.Undo();
            Assert.Equal("A", module.Name);
            Assert.Same(module, item.File);
        }

        [Fact]
        public void UndoItemSetsThroughTheSetter()
        {
            var module = NewModule("A");
            var raised = new List<string?>();
            module.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

            new UndoItem<ModuleViewModel, string>(module, module, vm => vm.Name, "A", "B").Redo();

            // Only the setter tells the tree that the name changed.
            Assert.Equal(new[] { "Name" }, raised);
        }

        [Fact]
        public void GroupUndoesLastFirstAndRedoesInOrder()
        {
            var module = NewModule("A");
            var group = new UndoItemGroup(module);
            group.Push(new UndoItem<ModuleViewModel, string>(module, module, vm => vm.Name, "A", "B"));
            // The second item continues from the first (B to C). Undoing in push order would end
            // at B, so ending at A shows the group undoes last first.
            group.Push(new UndoItem<ModuleViewModel, string>(module, module, vm => vm.Name, "B", "C"));

            group.Redo();
            Assert.Equal("C", module.Name);
            group.Undo();
            Assert.Equal("A", module.Name);
        }
    }
}
