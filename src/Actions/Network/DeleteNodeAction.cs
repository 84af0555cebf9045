/*
 * Records removing one node from a network as an undoable step. Redo removes the stored node from
 * Nodes, and Undo adds that same node back.
 */
using Intromat.Interfaces;
using System.Reactive.Linq;
using DynamicData;
using Intromat.ViewModels;
using NodeNetwork.ViewModels;

namespace Intromat.Actions.Network
{
    /// <inheritdoc />
    public class DeleteNodeAction : IUndoItem
    {
        private readonly CodeGenNetworkViewModel _network;
        private readonly NodeViewModel _node;

        public DeleteNodeAction(DocumentViewModel document, CodeGenNetworkViewModel network, NodeViewModel node)
        {
            File = document;
            _network = network;
            _node = node;
        }

        public void Redo()
        {
            _network.Nodes.Remove(_node);
        }

        /// <summary>
        /// Only the node is restored here; this step leaves the network's connections as they are.
        /// </summary>
        public void Undo()
        {
            _network.Nodes.Add(_node);
        }

        public IFile File { get; }
    }
}
