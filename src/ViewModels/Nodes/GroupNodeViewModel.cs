using System;
using System.Linq;
using DynamicData;
using Intromat.PersistentModel;
using Intromat.PersistentModel.Nodes;
using Intromat.Views;
using NodeNetwork.ViewModels;
using ReactiveUI;
using Splat;

namespace Intromat.ViewModels.Nodes
{
    /// <summary>
    /// A node standing for a subnet. Its ports are made by the IO binding, which mirrors them on the
    /// subnet's entrance and exit nodes.
    /// </summary>
    public class GroupNodeViewModel : CodeGenNodeViewModel
    {
        static GroupNodeViewModel()
        {
            Locator.CurrentMutable.Register(() => new GroupNodeView(), typeof(IViewFor<GroupNodeViewModel>));
        }

        /// <summary>
        /// Subnet and IOBinding are assigned after construction, by the grouper or the loader.
        /// </summary>
        public GroupNodeViewModel() : base(NodeType.Group)
        {
            Name = "Group";

            // A group's ports have no port toggle (their editors are not expression editors), so
            // each one is shown.
            Inputs.Connect().ActOnEveryObject(e => ((CodeGenPortViewModel)e.Port).IsPortVisible = true, _ => { });
            Outputs.Connect().ActOnEveryObject(e => ((CodeGenPortViewModel)e.Port).IsPortVisible = true, _ => { });
        }

        public CodeGenNetworkViewModel Subnet { get; set; } = null!;

        public CodeNodeGroupIOBinding IOBinding { get; set; } = null!;

        public override NodeModelBase CreateModel() => new GroupModel();

        /// <summary>
        /// Saves the ports, the subnet's network and the entrance and exit Guids. The loader
        /// rebuilds the ports through the IO binding from these.
        /// </summary>
        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);

            var groupModel = (GroupModel)model;
            groupModel.Inputs.AddRange(Inputs.Items.Select(e => CreateEndpointModel(e, false)));
            groupModel.Outputs.AddRange(Outputs.Items.Select(e => CreateEndpointModel(e, true)));
            groupModel.Network = ProjectSerializer.SaveModel(Subnet);
            groupModel.Entrance = ((CodeGenNodeViewModel)IOBinding.EntranceNode).Guid;
            groupModel.Exit = ((CodeGenNodeViewModel)IOBinding.ExitNode).Guid;
        }

        /// <summary>
        /// The value type is the T of CodeGenInputViewModel&lt;T&gt; or CodeGenOutputViewModel&lt;T&gt;.
        /// An output of IObservableList&lt;U&gt; is stored as U with List set, as CreateOutput takes it.
        /// </summary>
        private static GroupEndpointModel CreateEndpointModel(Endpoint endpoint, bool isOutput)
        {
            var valueType = endpoint.GetType().GetGenericArguments()[0];
            var list = isOutput && valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(IObservableList<>);

            return new GroupEndpointModel
            {
                PortType = ((CodeGenPortViewModel)endpoint.Port).PortType,
                Name = endpoint.Name,
                SortIndex = endpoint.SortIndex,
                List = list,
                EndpointType = (list ? valueType.GetGenericArguments()[0] : valueType).AssemblyQualifiedName!
            };
        }
    }
}
