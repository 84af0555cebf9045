/*
 * Represents one graph document, saved with the "igraph" extension, that owns a main network. A
 * breadcrumb bar tracks which network the user is viewing, and CurrentViewModel follows the bar's
 * active item. Renaming the document also renames the main network.
 */
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Intromat.Nodes;
using Intromat.ViewModels.Nodes;
using Intromat.Views;
using NodeNetwork.Toolkit.BreadcrumbBar;
using NodeNetwork.Toolkit.NodeList;
using ReactiveUI;
using Splat;

namespace Intromat.ViewModels;

public sealed class DocumentViewModel : FileViewModel
{
    static DocumentViewModel()
    {
        Locator.CurrentMutable.Register(() => new DocumentView(), typeof(IViewFor<DocumentViewModel>));
    }

    public static DocumentViewModel CreateDefault(MainViewModel mainVm, ModuleViewModel module, FolderViewModel parent, string name)
    {
        return new DocumentViewModel(mainVm, module, parent, name);
    }

    public BreadcrumbBarViewModel NetworkBreadcrumbBar { get; } = new();

    private readonly ObservableAsPropertyHelper<ReactiveObject> _currentViewModel;
    /// <summary>
    /// Driven by the breadcrumb subscription set up in the constructor; each active item's
    /// ViewModel is cast to CodeGenNetworkViewModel.
    /// </summary>
    public override ReactiveObject CurrentViewModel => _currentViewModel.Value;

    private readonly CodeGenNetworkViewModel _mainNetwork;
    public CodeGenNetworkViewModel MainNetwork => _mainNetwork;
    
    public override string Name
    {
        get => base.Name;
        // Passes the new name to the main network as well, so the two names stay the same.
        set
        {
            base.Name = value;
            _mainNetwork.Name = value;
        }
    }

    public MainViewModel MainViewModel { get; }

    public DocumentViewModel(MainViewModel mainVm, ModuleViewModel module, FolderViewModel parent, string name) : base(module, parent, name, "igraph")
    {
        // Created before the breadcrumb subscription and before the Name setter is used, because
        // both of them reference _mainNetwork.
        _mainNetwork = new CodeGenNetworkViewModel(this, name);
        MainViewModel = mainVm;
        
        this.WhenAnyValue(vm => vm.NetworkBreadcrumbBar.ActiveItem)
            .Cast<NetworkBreadcrumbViewModel>()
            .Where(b => b != null)
            .Select(b => (CodeGenNetworkViewModel)b.ViewModel).ToProperty(this, vm => vm.CurrentViewModel, out _currentViewModel);

        // Starts the breadcrumb path with the main network as its only entry, which gives
        // CurrentViewModel its first value.
        NetworkBreadcrumbBar.ActivePath.Edit(list =>
        {
            list.Clear();
            list.Add(new NetworkBreadcrumbViewModel { Name = "Main", ViewModel = _mainNetwork });
        });
    }
}
