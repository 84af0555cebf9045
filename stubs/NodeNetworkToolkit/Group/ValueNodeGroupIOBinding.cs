// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using DynamicData;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Toolkit.Group
{
    /// <summary>
    /// Ties a group node to the entrance and exit nodes of its subnet: every group endpoint gets a twin
    /// inside (left-side endpoints on the entrance, right-side ones on the exit) that carries its value
    /// and shares its Name and SortIndex.
    /// </summary>
    public class ValueNodeGroupIOBinding
    {
        private readonly Dictionary<Endpoint, Endpoint> _twins = new();
        private readonly Dictionary<Endpoint, IDisposable> _links = new();

        public ValueNodeGroupIOBinding(NodeViewModel groupNode, NodeViewModel entranceNode, NodeViewModel exitNode)
        {
            GroupNode = groupNode;
            EntranceNode = entranceNode;
            ExitNode = exitNode;

            // Dynamic dispatch picks the overload (and T) that fits the endpoint's runtime type.
            groupNode.Inputs.Connect().ActOnEveryObject(input => AddTwin(input, (Endpoint)MirrorInput((dynamic)input)), RemoveTwin);
            groupNode.Outputs.Connect().ActOnEveryObject(output => AddTwin(output, (Endpoint)MirrorOutput((dynamic)output)), RemoveTwin);
        }

        public NodeViewModel GroupNode { get; }

        public NodeViewModel EntranceNode { get; }

        public NodeViewModel ExitNode { get; }

        public virtual ValueNodeOutputViewModel<T> CreateCompatibleOutput<T>(ValueNodeInputViewModel<T> input)
        {
            return new ValueNodeOutputViewModel<T> { Name = input.Name };
        }

        public virtual ValueNodeOutputViewModel<IObservableList<T>> CreateCompatibleOutput<T>(ValueListNodeInputViewModel<T> input) where T : notnull
        {
            return new ValueNodeOutputViewModel<IObservableList<T>> { Name = input.Name };
        }

        public virtual ValueNodeInputViewModel<T> CreateCompatibleInput<T>(ValueNodeOutputViewModel<T> output)
        {
            return new ValueNodeInputViewModel<T>(ValidationAction.PushDefaultValue, ValidationAction.IgnoreValidation) { Name = output.Name };
        }

        /// <summary>
        /// Removes a group endpoint, or the group endpoint of a twin; the twin and the connections of
        /// both go with it.
        /// </summary>
        public void DeleteEndpoint(Endpoint endpoint)
        {
            var groupEndpoint = endpoint.Parent == GroupNode ? endpoint : _twins[endpoint];
            if (groupEndpoint is NodeInputViewModel input) GroupNode.Inputs.Remove(input);
            else GroupNode.Outputs.Remove((NodeOutputViewModel)groupEndpoint);
        }

        /// <summary>
        /// Adds a group input that can take the value of an outside output.
        /// </summary>
        internal NodeInputViewModel AddGroupInput(NodeOutputViewModel outside)
        {
            NodeInputViewModel input = CreateCompatibleInput((dynamic)outside);
            input.Name = UniqueName(GroupNode.Inputs.Items, input.Name);
            input.SortIndex = GroupNode.Inputs.Count;
            GroupNode.Inputs.Add(input);
            return input;
        }

        /// <summary>
        /// Adds a group output that can feed an outside input.
        /// </summary>
        internal NodeOutputViewModel AddGroupOutput(NodeInputViewModel outside)
        {
            NodeOutputViewModel output = CreateCompatibleOutput((dynamic)outside);
            output.Name = UniqueName(GroupNode.Outputs.Items, output.Name);
            output.SortIndex = GroupNode.Outputs.Count;
            GroupNode.Outputs.Add(output);
            return output;
        }

        /// <summary>
        /// The twin of a group endpoint, or the group endpoint of a twin.
        /// </summary>
        internal Endpoint GetTwin(Endpoint endpoint) => _twins[endpoint];

        // Names are the keys of saved connections, so they must differ on one side of a node.
        private static string UniqueName(IEnumerable<Endpoint> siblings, string name)
        {
            var names = siblings.Select(e => e.Name).ToHashSet();
            var result = name;
            for (var i = 2; names.Contains(result); i++) result = $"{name} {i}";
            return result;
        }

        private NodeOutputViewModel MirrorInput<T>(ValueNodeInputViewModel<T> input)
        {
            var output = CreateCompatibleOutput(input);
            // Values enter the subnet.
            output.Value = input.ValueChanged;
            return output;
        }

        private NodeInputViewModel MirrorOutput<T>(ValueNodeOutputViewModel<T> output)
        {
            var input = CreateCompatibleInput(output);
            // Values leave the subnet.
            output.Value = input.ValueChanged;
            return input;
        }

        private void AddTwin(Endpoint groupEndpoint, Endpoint twin)
        {
            _twins[groupEndpoint] = twin;
            _twins[twin] = groupEndpoint;
            _links[groupEndpoint] = new CompositeDisposable(
                groupEndpoint.WhenAnyValue(e => e.Name).Subscribe(n => twin.Name = n),
                twin.WhenAnyValue(e => e.Name).Subscribe(n => groupEndpoint.Name = n),
                groupEndpoint.WhenAnyValue(e => e.SortIndex).Subscribe(i => twin.SortIndex = i),
                twin.WhenAnyValue(e => e.SortIndex).Subscribe(i => groupEndpoint.SortIndex = i));

            var node = groupEndpoint.PortPosition == PortPosition.Left ? EntranceNode : ExitNode;
            if (twin is NodeInputViewModel input) node.Inputs.Add(input);
            else node.Outputs.Add((NodeOutputViewModel)twin);
        }

        private void RemoveTwin(Endpoint groupEndpoint)
        {
            if (!_twins.Remove(groupEndpoint, out var twin)) return;
            _twins.Remove(twin);
            _links.Remove(groupEndpoint, out var link);
            link!.Dispose();
            if (twin is NodeInputViewModel input) twin.Parent.Inputs.Remove(input);
            else twin.Parent.Outputs.Remove((NodeOutputViewModel)twin);
        }
    }
}
