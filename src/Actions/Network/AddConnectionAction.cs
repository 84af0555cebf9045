/*
 * Records adding one connection to a node network as an undoable step. Redo puts the stored
 * connection into the network's Connections list, and Undo takes that same connection out again.
 */
using Intromat.Interfaces;
using System.Reactive.Linq;
using DynamicData;
using Intromat.ViewModels;
using NodeNetwork.ViewModels;

namespace Intromat.Actions.Network
{
    /// <inheritdoc />
    public class AddConnectionAction : IUndoItem
    {
        private readonly CodeGenNetworkViewModel _network;
        private readonly ConnectionViewModel _connection;

        public AddConnectionAction(DocumentViewModel document, CodeGenNetworkViewModel network, 
            ConnectionViewModel connection)
        {
            File = document;
            _network = network;
            _connection = connection;
        }

        public void Redo()
        {
            _network.Connections.Add(_connection);
        }

        public void Undo()
        {
            _network.Connections.Remove(_connection);
        }

        /// <summary>
        /// The document this step belongs to, as given to the constructor.
        /// </summary>
        public IFile File { get; }
    }
}
