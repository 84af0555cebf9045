// Stand-in for the NodeNetwork package (not served): an output endpoint.
namespace NodeNetwork.ViewModels
{
    public class NodeOutputViewModel : Endpoint
    {
        public NodeOutputViewModel()
        {
            PortPosition = PortPosition.Right;
        }

        /// <summary>
        /// False once this output's values can no longer change, so no value can run round a loop through it.
        /// </summary>
        protected internal virtual bool CarriesChanges => true;
    }
}
