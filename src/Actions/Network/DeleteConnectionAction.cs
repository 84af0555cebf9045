/*
 * Records removing one connection from a network as an undoable step, the mirror of adding one.
 * Redo removes the stored connection from Connections, and Undo puts it back.
 */
using Intromat.Interfaces;
using System.Reactive.Linq;
using DynamicData;
using Intromat.ViewModels;
using NodeNetwork.ViewModels;

namespace Intromat.Actions.Network
{
    /// <inheritdoc />
    public class DeleteConnectionAction : IUndoItem
    {
        private readonly CodeGenNetworkViewModel _network;
        private readonly ConnectionViewModel _connection;

        public DeleteConnectionAction(DocumentViewModel document, CodeGenNetworkViewModel network, ConnectionViewModel connection)
        {
            File = document;
            _network = network;
            _connection = connection;
        }

        public void Redo()
        {
            _network.Connections.Remove(_connection);
        }

        /// <summary>
        /// Re-adds the very object that Redo removed, not a new connection.
        /// </summary>
        public void Undo()
        {
            _network.Connections.Add(_connection);
        }

        public IFile File { get; }
    }
}
