/*
 * Records adding one node to a network as an undoable step. Redo adds the stored node to the
 * network's Nodes list, and Undo removes it.
 */
using Intromat.Interfaces;
using System.Reactive.Linq;
using DynamicData;
using Intromat.ViewModels;
using NodeNetwork.ViewModels;

namespace Intromat.Actions.Network
{
    /// <inheritdoc />
    public class AddNodeAction : IUndoItem
    {
        private readonly CodeGenNetworkViewModel _network;
        private readonly NodeViewModel _node;

        /// <summary>
        /// Keeps the node instance itself, so Undo after Redo removes exactly that object.
        /// </summary>
        public AddNodeAction(DocumentViewModel document, CodeGenNetworkViewModel network, NodeViewModel node)
        {
            File = document;
            _network = network;
            _node = node;
        }

        public void Redo()
        {
            _network.Nodes.Add(_node);
        }

        public void Undo()
        {
            _network.Nodes.Remove(_node);
        }

        public IFile File { get; }
    }
}
