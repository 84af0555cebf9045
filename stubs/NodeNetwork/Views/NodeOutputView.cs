// Stand-in for the NodeNetwork package (not served): one output of a node.
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    /// <summary>
    /// Name, port and editor of an output.
    /// </summary>
    public class NodeOutputView : UserControl, IViewFor<NodeOutputViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(NodeOutputViewModel), typeof(NodeOutputView), new PropertyMetadata(null, (d, _) => ((NodeOutputView)d).Follow()));

        private readonly EndpointLayout _layout = new();
        private readonly SerialDisposable _subscription = new();

        public NodeOutputView()
        {
            Content = _layout.Root;
            Loaded += (_, _) => Follow();
            Unloaded += (_, _) => _subscription.Disposable = null;
        }

        public NodeOutputViewModel? ViewModel
        {
            get => (NodeOutputViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (NodeOutputViewModel?)value;
        }

        private void Follow()
        {
            var vm = ViewModel;
            _subscription.Disposable = null;
            _layout.Clear();
            if (vm is not null && IsLoaded)
                _subscription.Disposable = _layout.Follow(vm, Dispatcher);
        }
    }
}
