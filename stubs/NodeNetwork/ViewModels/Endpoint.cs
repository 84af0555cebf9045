// Stand-in for the NodeNetwork package (not served): common part of node inputs and outputs.
using DynamicData;
using ReactiveUI;

namespace NodeNetwork.ViewModels
{
    public abstract class Endpoint : ReactiveObject
    {
        private string _name = "";
        private EndpointGroup? _group;
        private NodeEndpointEditorViewModel? _editor;
        private PortViewModel _port = null!;
        private PortPosition _portPosition;
        private int _sortIndex;
        private NodeViewModel? _parent;

        /// <summary>
        /// Filled by the network: every connection of the network whose Input or Output is this endpoint.
        /// </summary>
        internal readonly SourceList<ConnectionViewModel> ConnectionList = new();

        protected Endpoint()
        {
            Port = new PortViewModel();
        }

        public string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        public EndpointGroup Group
        {
            get => _group!;
            set => this.RaiseAndSetIfChanged(ref _group, value);
        }

        /// <summary>
        /// Assigning an editor makes this endpoint its Parent.
        /// </summary>
        public NodeEndpointEditorViewModel Editor
        {
            get => _editor!;
            set
            {
                if (value != null)
                    value.Parent = this;
                this.RaiseAndSetIfChanged(ref _editor, value);
            }
        }

        /// <summary>
        /// Assigning a port makes this endpoint its Parent.
        /// </summary>
        public PortViewModel Port
        {
            get => _port;
            set
            {
                if (value != null)
                    value.Parent = this;
                this.RaiseAndSetIfChanged(ref _port, value!);
            }
        }

        public PortPosition PortPosition
        {
            get => _portPosition;
            set => this.RaiseAndSetIfChanged(ref _portPosition, value);
        }

        public EndpointVisibility Visibility { get; }

        public int SortIndex
        {
            get => _sortIndex;
            set => this.RaiseAndSetIfChanged(ref _sortIndex, value);
        }

        /// <summary>
        /// The node whose Inputs or Outputs hold this endpoint.
        /// </summary>
        public NodeViewModel Parent
        {
            get => _parent!;
            internal set => this.RaiseAndSetIfChanged(ref _parent, value);
        }

        public IObservableList<ConnectionViewModel> Connections => ConnectionList;
    }
}
