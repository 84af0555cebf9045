// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using ReactiveUI;

namespace NodeNetwork.Toolkit.BreadcrumbBar
{
    /// <summary>
    /// One crumb of a breadcrumb bar.
    /// </summary>
    public class BreadcrumbViewModel : ReactiveObject
    {
        private string _name = "";

        public string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }
    }
}
