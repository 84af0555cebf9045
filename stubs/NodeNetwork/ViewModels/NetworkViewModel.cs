// Stand-in for the NodeNetwork package (not served): a graph of nodes and connections.
using System;
using System.Linq;
using DynamicData;
using ReactiveUI;

namespace NodeNetwork.ViewModels
{
    public class NetworkViewModel : ReactiveObject
    {
        private PendingConnectionViewModel? _pendingConnection;

        public NetworkViewModel()
        {
            Nodes = new SourceList<NodeViewModel>();
            Connections = new SourceList<ConnectionViewModel>();
            ConnectionFactory = (input, output) => new ConnectionViewModel(this, input, output);

            // Subscribed before any subclass, so Parent and the endpoint lists are current when its
            // handlers see the same change.
            Nodes.Connect().OnItems(node => node.Parent = this, OnNodeRemoved);
            Connections.Connect().OnItems(
                connection =>
                {
                    connection.Input.ConnectionList.Add(connection);
                    connection.Output.ConnectionList.Add(connection);
                },
                connection =>
                {
                    connection.Input.ConnectionList.Remove(connection);
                    connection.Output.ConnectionList.Remove(connection);
                });

            SelectedNodes = Nodes.Connect().AutoRefresh(node => node.IsSelected).Filter(node => node.IsSelected).AsObservableList();
        }

        /// <summary>
        /// A removed node leaves the network and takes its connections with it.
        /// </summary>
        private void OnNodeRemoved(NodeViewModel node)
        {
            node.Parent = null!;
            var connections = node.Inputs.Items.Cast<Endpoint>().Concat(node.Outputs.Items)
                                  .SelectMany(e => e.Connections.Items)
                                  .Distinct()
                                  .ToList();
            Connections.RemoveMany(connections);
        }

        public ISourceList<NodeViewModel> Nodes { get; }

        public ISourceList<ConnectionViewModel> Connections { get; }

        /// <summary>
        /// The nodes of this network whose IsSelected is true.
        /// </summary>
        public IObservableList<NodeViewModel> SelectedNodes { get; }

        /// <summary>
        /// Makes every connection the library creates.
        /// </summary>
        public Func<NodeInputViewModel, NodeOutputViewModel, ConnectionViewModel> ConnectionFactory { get; set; }

        /// <summary>
        /// The connection being dragged from a port, or null.
        /// </summary>
        internal PendingConnectionViewModel? PendingConnection
        {
            get => _pendingConnection;
            set => this.RaiseAndSetIfChanged(ref _pendingConnection, value);
        }

        public void ClearSelection()
        {
            foreach (var node in SelectedNodes.Items.ToList())
                node.IsSelected = false;
        }

        /// <summary>
        /// Removes the selected nodes that the user may remove, with their connections (the view's Delete key).
        /// </summary>
        protected internal virtual void OnDeleteSelectedNodes()
        {
            Nodes.RemoveMany(SelectedNodes.Items.Where(node => node.CanBeRemovedByUser).ToList());
        }

        /// <summary>
        /// Removes the connections a cut gesture marked.
        /// </summary>
        public virtual void FinishCut()
        {
            var marked = Connections.Items.Where(c => c.IsMarkedForDelete).ToList();
            foreach (var connection in marked)
                connection.IsMarkedForDelete = false;
            Connections.RemoveMany(marked);
        }
    }
}
