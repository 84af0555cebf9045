using DynamicData;
using Intromat.PersistentModel;
using Intromat.PersistentModel.Nodes;
using Intromat.Views;
using ReactiveUI;
using Splat;

namespace Intromat.ViewModels.Nodes
{
    /// <summary>
    /// The entrance or exit node inside a group's subnet. Its ports are the twins the IO binding
    /// makes of the group node's ports.
    /// </summary>
    public class GroupSubnetIONodeViewModel : CodeGenNodeViewModel
    {
        static GroupSubnetIONodeViewModel()
        {
            Locator.CurrentMutable.Register(() => new GroupSubnetIONodeView(), typeof(IViewFor<GroupSubnetIONodeViewModel>));
        }

        /// <summary>
        /// IsEntranceNode and IOBinding are assigned after construction, by the grouper or the
        /// loader. The node lives and dies with its group.
        /// </summary>
        public GroupSubnetIONodeViewModel() : base(NodeType.Group)
        {
            CanBeRemovedByUser = false;

            // Like the group node's, these ports have no port toggle, so each one is shown.
            Inputs.Connect().ActOnEveryObject(e => ((CodeGenPortViewModel)e.Port).IsPortVisible = true, _ => { });
            Outputs.Connect().ActOnEveryObject(e => ((CodeGenPortViewModel)e.Port).IsPortVisible = true, _ => { });
        }

        private bool _isEntranceNode;
        /// <summary>
        /// Also names the node, so the subnet shows which side is which.
        /// </summary>
        public bool IsEntranceNode
        {
            get => _isEntranceNode;
            set
            {
                _isEntranceNode = value;
                Name = value ? "Group input" : "Group output";
            }
        }

        public CodeNodeGroupIOBinding IOBinding { get; set; } = null!;

        public override NodeModelBase CreateModel() => new GroupSubnetIOModel();

        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);
            ((GroupSubnetIOModel)model).IsEntrance = IsEntranceNode;
        }

        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);
            IsEntranceNode = ((GroupSubnetIOModel)model).IsEntrance;
        }
    }
}
