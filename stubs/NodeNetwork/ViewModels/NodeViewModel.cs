// Stand-in for the NodeNetwork package (not served): a node with its inputs and outputs.
using System.Linq;
using System.Windows;
using DynamicData;
using ReactiveUI;
using Splat;

namespace NodeNetwork.ViewModels
{
    public class NodeViewModel : ReactiveObject
    {
        private NetworkViewModel? _parent;
        private string _name = "";
        private bool _isSelected;
        private bool _isCollapsed;
        private Point _position;
        private Size _size;
        private ResizeOrientation _resizable;

        public NodeViewModel()
        {
            Inputs = new SourceList<NodeInputViewModel>();
            Outputs = new SourceList<NodeOutputViewModel>();
            // Endpoints join and leave synchronously, on whichever thread edits the lists.
            Inputs.Connect().OnItems(e => e.Parent = this, OnEndpointRemoved);
            Outputs.Connect().OnItems(e => e.Parent = this, OnEndpointRemoved);
        }

        /// <summary>
        /// A removed endpoint leaves the node and loses its connections.
        /// </summary>
        private void OnEndpointRemoved(Endpoint endpoint)
        {
            endpoint.Parent = null!;
            _parent?.Connections.RemoveMany(endpoint.Connections.Items.ToList());
        }

        /// <summary>
        /// The network whose Nodes hold this node, or null.
        /// </summary>
        public NetworkViewModel Parent
        {
            get => _parent!;
            internal set => this.RaiseAndSetIfChanged(ref _parent, value);
        }

        public string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        public ISourceList<NodeInputViewModel> Inputs { get; }

        public ISourceList<NodeOutputViewModel> Outputs { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => this.RaiseAndSetIfChanged(ref _isSelected, value);
        }

        public bool IsCollapsed
        {
            get => _isCollapsed;
            set => this.RaiseAndSetIfChanged(ref _isCollapsed, value);
        }

        public bool CanBeRemovedByUser { get; set; } = true;

        /// <summary>
        /// Where the node's view sits in the network view.
        /// </summary>
        public Point Position
        {
            get => _position;
            set => this.RaiseAndSetIfChanged(ref _position, value);
        }

        public Size Size
        {
            get => _size;
            set => this.RaiseAndSetIfChanged(ref _size, value);
        }

        public IBitmap HeaderIcon => null!;

        public ResizeOrientation Resizable
        {
            get => _resizable;
            set => this.RaiseAndSetIfChanged(ref _resizable, value);
        }
    }
}
