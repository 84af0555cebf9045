// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using DynamicData;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Toolkit.NodeList
{
    /// <summary>
    /// The node library: one entry per node type, dragged from NodeListView onto a network.
    /// </summary>
    public class NodeListViewModel : ReactiveObject
    {
        internal ISourceList<NodeTemplate> NodeTemplates { get; } = new SourceList<NodeTemplate>();

        /// <summary>
        /// Adds an entry named after a node the factory makes; each drag gets a fresh node from it.
        /// </summary>
        public void AddNodeType<T>(Func<T> factory) where T : NodeViewModel
        {
            NodeTemplates.Add(new NodeTemplate(factory));
        }
    }
}
