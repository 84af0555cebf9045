// Stand-in for the NodeNetwork package (not served): the port of an endpoint, where connections are dragged.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DynamicData;
using ReactiveUI;

namespace NodeNetwork.ViewModels
{
    public class PortViewModel : ReactiveObject
    {
        private Endpoint? _parent;
        private Point _centerPoint;

        /// <summary>
        /// The endpoint whose Port this is.
        /// </summary>
        public Endpoint Parent
        {
            get => _parent!;
            internal set => this.RaiseAndSetIfChanged(ref _parent, value);
        }

        /// <summary>
        /// The port's centre in network coordinates, written by PortView; connections are drawn to it.
        /// </summary>
        internal Point CenterPoint
        {
            get => _centerPoint;
            set => this.RaiseAndSetIfChanged(ref _centerPoint, value);
        }

        /// <summary>
        /// Starts a pending connection from this port's endpoint in its network.
        /// </summary>
        public virtual void OnDragFromPort()
        {
            var network = Parent.Parent.Parent;
            network.PendingConnection = new PendingConnectionViewModel(network) { Origin = Parent, LooseEnd = CenterPoint };
        }

        /// <summary>
        /// Ends the pending connection on this port: an input and an output of different nodes are connected
        /// through the network's ConnectionFactory, replacing the input's previous connection; anything else
        /// (e.g. the port the drag started from, another port of the same node, or a connection that values could
        /// run round: its output still carries changes and reaches the input's node along outputs that do) only
        /// ends the drag.
        /// </summary>
        public virtual void OnDropOnPort()
        {
            var network = Parent.Parent?.Parent;
            var pending = network?.PendingConnection;
            if (network is null || pending is null)
                return;
            network.PendingConnection = null;

            var (input, output) = (pending.Origin, Parent) switch
            {
                (NodeInputViewModel i, NodeOutputViewModel o) => (i, o),
                (NodeOutputViewModel o, NodeInputViewModel i) => (i, o),
                _ => (null, null)
            };
            if (input is null || output is null || !input.AcceptsConnectionFrom(output) || input.Parent == output.Parent
                || output.CarriesChanges && Reaches(input.Parent, output.Parent, new()))
                return;
            if (input.Connections.Items.Any(c => c.Output == output))
                return;

            network.Connections.Edit(l =>
            {
                l.RemoveMany(input.Connections.Items.ToList());
                l.Add(network.ConnectionFactory(input, output));
            });
        }

        /// <summary>
        /// True when target is node itself or lies downstream of it along the connections of outputs that still
        /// carry changes, so that feeding node from a changing output of target would let values run round a loop.
        /// An output whose values are final (e.g. a For loop's Current index) breaks the path.
        /// </summary>
        private static bool Reaches(NodeViewModel node, NodeViewModel target, HashSet<NodeViewModel> seen) =>
            node == target || seen.Add(node) && node.Outputs.Items.Where(o => o.CarriesChanges).SelectMany(o => o.Connections.Items)
                .Any(c => Reaches(c.Input.Parent, target, seen));
    }
}
