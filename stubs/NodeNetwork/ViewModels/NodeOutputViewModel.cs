// Stand-in for the NodeNetwork package (not served): an output endpoint.
namespace NodeNetwork.ViewModels
{
    public class NodeOutputViewModel : Endpoint
    {
        public NodeOutputViewModel()
        {
            PortPosition = PortPosition.Right;
        }
    }
}
