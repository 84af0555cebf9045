// Stand-in for the NodeNetwork package (not served): a link from an output to an input.
using ReactiveUI;

namespace NodeNetwork.ViewModels
{
    public class ConnectionViewModel : ReactiveObject
    {
        public ConnectionViewModel(NetworkViewModel parent, NodeInputViewModel input, NodeOutputViewModel output)
        {
            Input = input;
            Output = output;
        }

        public NodeInputViewModel Input { get; }
        public NodeOutputViewModel Output { get; }

        /// <summary>
        /// Set by a cut gesture; FinishCut removes the marked connections.
        /// </summary>
        internal bool IsMarkedForDelete { get; set; }
    }
}
