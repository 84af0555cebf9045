/*
 * Editor for a node group's input or output endpoint that offers commands to reorder or delete it.
 * MoveUp and MoveDown swap SortIndex with the nearest neighbour on the same side of the node.
 * Delete hands the endpoint to the CodeNodeGroupIOBinding given to the constructor. The static
 * constructor runs once per closed generic type and registers GroupEndpointEditorView for each
 * one.
 */
using System.Collections.Generic;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;
using Splat;
using System.Linq;
using Intromat.Views.Editors;

namespace Intromat.ViewModels.Nodes
{
    public class GroupEndpointEditorViewModel<T> : ValueEditorViewModel<T>, IGroupEndpointEditorViewModel
    {
        static GroupEndpointEditorViewModel()
        {
            Locator.CurrentMutable.Register(() => new GroupEndpointEditorView(), typeof(IViewFor<GroupEndpointEditorViewModel<T>>));
        }

        public GroupEndpointEditorViewModel(CodeNodeGroupIOBinding nodeGroupBinding)
        {
            MoveUp = ReactiveCommand.Create(() =>
            {
                // Looks at the endpoints on the same side as Parent, inputs if Parent is an input
                // and outputs otherwise, and takes the one with the largest SortIndex below
                // Parent's. For example, with indices 1, 3 and 5 and Parent at 5, it picks 3.
                var other = MoreLinq.Extensions.FirstOrDefaultExtension.FirstOrDefault(MoreLinq.Extensions.MaxByExtension.MaxBy((Parent is NodeInputViewModel ? (IEnumerable<Endpoint>)Parent.Parent.Inputs.Items : Parent.Parent.Outputs.Items).Where(e => e.SortIndex < Parent.SortIndex), e => e.SortIndex));
                // When Parent already has the lowest index, nothing qualifies and the command does
                // nothing.
                if (other == null) return;
                // Swaps the two indices: in the example Parent gets 3 and the neighbour gets 5.
                var i = other.SortIndex;
                other.SortIndex = Parent.SortIndex;
                Parent.SortIndex = i;
            });
            MoveDown = ReactiveCommand.Create(() =>
            {
                // Mirror of MoveUp: takes the nearest endpoint with a larger SortIndex and does
                // nothing when Parent is already last.
                var other = MoreLinq.Extensions.FirstOrDefaultExtension.FirstOrDefault(MoreLinq.Extensions.MinByExtension.MinBy((Parent is NodeInputViewModel ? (IEnumerable<Endpoint>)Parent.Parent.Inputs.Items : Parent.Parent.Outputs.Items).Where(e => e.SortIndex > Parent.SortIndex), e => e.SortIndex));
                if (other == null) return;
                var i = other.SortIndex;
                other.SortIndex = Parent.SortIndex;
                Parent.SortIndex = i;
            });
            Delete = ReactiveCommand.Create(() =>
            {
                nodeGroupBinding.DeleteEndpoint(Parent);
            });
        }

        public Endpoint Endpoint { get => this.Parent; }

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> MoveUp { get; }

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> MoveDown { get; }

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> Delete { get; }
    }
}
