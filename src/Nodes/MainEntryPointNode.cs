/*
 * Builds the Main node, which has one execution input and no outputs. CreateModel and
 * MainEntryPointModel.CreateViewModel convert between the node and its saved form.
 */
using DynamicData;
using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.Views;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;
using Splat;

namespace Intromat.Nodes
{
    public class MainEntryPointNode : CodeGenNodeViewModel
    {
        static MainEntryPointNode()
        {
            // Runs once for the type and registers with Splat the view that ReactiveUI resolves
            // whenever it must display a node of this type.
            Locator.CurrentMutable.Register(() => new CodeGenNodeView(), typeof(IViewFor<MainEntryPointNode>));
        }

        public MainEntryPointNode() : base(NodeType.Special)
        {
            Name = "Main";
            EntryPointFlow = new CodeGenInputViewModel<IStatement>(ViewModels.EPortType.Execution)
            {
                Name = "Entry point"
            };
            Inputs.Add(EntryPointFlow);

            // The node's preview shows the code compiled from the flow arriving at the entry point.
            Preview = new CodePreviewViewModel(EntryPointFlow.ValueChanged);
        }

        public override PersistentModel.NodeModelBase CreateModel()
        {
            return new MainEntryPointModel();
        }
        public ValueNodeInputViewModel<IStatement> EntryPointFlow { get; }
    }
}
