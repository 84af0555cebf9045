/*
 * Hosts a document view: on activation it shows the view model's current content view model in the
 * content control and its network breadcrumb bar in the breadcrumb bar, both bound one way.
 */
using System.Reactive.Disposables;
using System.Windows;
using NodeNetwork.Toolkit.BreadcrumbBar;
using ReactiveUI;

namespace Intromat.Views
{
    /// <summary>
    /// Interaction logic for DocumentView.xaml
    /// </summary>
    public partial class DocumentView : IViewFor<Intromat.ViewModels.DocumentViewModel>
    {
        public DocumentView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // Both bindings use the view model held at activation, and ViewModel is a plain
                // property that raises no change notification.
                var viewModel = ViewModel;
                
                this.OneWayBind(viewModel, vm => vm.CurrentViewModel, v => v._content.ViewModel).DisposeWith(d);
                this.OneWayBind(viewModel, vm => vm.NetworkBreadcrumbBar, v => v._breadcrumbBar.ViewModel).DisposeWith(d);
            });


        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (Intromat.ViewModels.DocumentViewModel) value;
        }

        public Intromat.ViewModels.DocumentViewModel ViewModel { get; set; }

    }
}
