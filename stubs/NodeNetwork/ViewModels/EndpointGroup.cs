// Stand-in for the NodeNetwork package (not served): a named group of endpoints.
namespace NodeNetwork.ViewModels
{
    public class EndpointGroup
    {
        public EndpointGroup(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
