// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DynamicData;
using NodeNetwork.ViewModels;

namespace NodeNetwork.Toolkit.Group
{
    /// <summary>
    /// Moves nodes into a subnet behind a group node, and back out again.
    /// </summary>
    public class NodeGrouper
    {
        public Func<NetworkViewModel, NodeViewModel> GroupNodeFactory { get; set; } = null!;

        public Func<NodeViewModel> EntranceNodeFactory { get; set; } = null!;

        public Func<NodeViewModel> ExitNodeFactory { get; set; } = null!;

        public Func<NetworkViewModel, NetworkViewModel> SubNetworkFactory { get; set; } = null!;

        public Func<NodeViewModel, NodeViewModel, NodeViewModel, ValueNodeGroupIOBinding> IOBindingFactory { get; set; } = null!;

        /// <summary>
        /// Puts the nodes into a new group in the network and returns the group's binding, or null when
        /// there is nothing to group. Each outside output feeding the group gets one group input, each
        /// inside output feeding the outside one group output.
        /// </summary>
        public ValueNodeGroupIOBinding? MergeIntoGroup(NetworkViewModel network, IEnumerable<NodeViewModel> nodesToGroup)
        {
            // A copy: the argument may be the live selection.
            var nodes = nodesToGroup.ToList();
            if (nodes.Count == 0) return null;

            var members = nodes.ToHashSet();
            var connections = network.Connections.Items.ToList();
            var inner = connections.Where(c => members.Contains(c.Input.Parent) && members.Contains(c.Output.Parent)).ToList();
            var incoming = connections.Where(c => members.Contains(c.Input.Parent) && !members.Contains(c.Output.Parent)).ToList();
            var outgoing = connections.Where(c => !members.Contains(c.Input.Parent) && members.Contains(c.Output.Parent)).ToList();

            var subnet = SubNetworkFactory(network);
            var groupNode = GroupNodeFactory(subnet);
            var entrance = EntranceNodeFactory();
            var exit = ExitNodeFactory();

            var left = nodes.Min(n => n.Position.X);
            var right = nodes.Max(n => n.Position.X);
            var y = nodes.Average(n => n.Position.Y);
            groupNode.Position = new Point((left + right) / 2, y);
            entrance.Position = new Point(Math.Max(0, left - 250), y); // the view has no panning, so X stays ≥ 0
            exit.Position = new Point(right + 250, y);

            network.Nodes.Add(groupNode);
            subnet.Nodes.AddRange(new[] { entrance, exit });
            var binding = IOBindingFactory(groupNode, entrance, exit);

            // Removing the nodes removes their connections too.
            network.Nodes.RemoveMany(nodes);
            subnet.Nodes.AddRange(nodes);
            subnet.Connections.AddRange(inner.Select(c => subnet.ConnectionFactory(c.Input, c.Output)));

            foreach (var links in incoming.GroupBy(c => c.Output))
            {
                var groupInput = binding.AddGroupInput(links.Key);
                var twin = (NodeOutputViewModel)binding.GetTwin(groupInput);
                network.Connections.Add(network.ConnectionFactory(groupInput, links.Key));
                subnet.Connections.AddRange(links.Select(c => subnet.ConnectionFactory(c.Input, twin)));
            }

            foreach (var links in outgoing.GroupBy(c => c.Output))
            {
                var groupOutput = binding.AddGroupOutput(links.First().Input);
                var twin = (NodeInputViewModel)binding.GetTwin(groupOutput);
                subnet.Connections.Add(subnet.ConnectionFactory(twin, links.Key));
                network.Connections.AddRange(links.Select(c => network.ConnectionFactory(c.Input, groupOutput)));
            }

            return binding;
        }

        /// <summary>
        /// Moves the group's nodes back into the network the group node is in, replacing the group node,
        /// and links each outside endpoint straight to the inside one it reached through the group.
        /// </summary>
        public void Ungroup(ValueNodeGroupIOBinding binding)
        {
            var groupNode = binding.GroupNode;
            var network = groupNode.Parent;
            var subnet = binding.EntranceNode.Parent;

            var nodes = subnet.Nodes.Items.Where(n => n != binding.EntranceNode && n != binding.ExitNode).ToList();
            var members = nodes.ToHashSet();
            var subConnections = subnet.Connections.Items.ToList();
            var outer = network.Connections.Items.ToList();

            var links = subConnections
                .Where(c => members.Contains(c.Input.Parent) && members.Contains(c.Output.Parent))
                .Select(c => (c.Input, c.Output))
                .ToList();
            foreach (var c in outer.Where(c => c.Input.Parent == groupNode))
            {
                var twin = binding.GetTwin(c.Input);
                links.AddRange(subConnections.Where(s => s.Output == twin && members.Contains(s.Input.Parent)).Select(s => (s.Input, c.Output)));
            }
            foreach (var c in outer.Where(c => c.Output.Parent == groupNode))
            {
                var twin = binding.GetTwin(c.Output);
                links.AddRange(subConnections.Where(s => s.Input == twin && members.Contains(s.Output.Parent)).Select(s => (c.Input, s.Output)));
            }

            subnet.Nodes.RemoveMany(nodes);
            network.Nodes.Remove(groupNode);
            network.Nodes.AddRange(nodes);
            network.Connections.AddRange(links.Select(l => network.ConnectionFactory(l.Input, l.Output)));
        }
    }
}
