using NodeNetwork.ViewModels;

namespace Intromat.PersistentModel
{
    /// <summary>
    ///   A simple class to allow the 'Connections' property to serialize the input and output for each connection
    /// </summary>
    public class ConnectionModel
    {
        /// <summary>
        /// Both endpoints start null until deserialization or the caller fills them in.
        /// </summary>
        public EndpointModel Input { get; set; } = null;
        public EndpointModel Output { get; set; } = null;
    }
}
