// Stand-in for the NodeNetwork package (not served): one input of a node.
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    /// <summary>
    /// Name, port and editor of an input; the editor is hidden while the input is connected unless
    /// HideEditorIfConnected is false.
    /// </summary>
    public class NodeInputView : UserControl, IViewFor<NodeInputViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(NodeInputViewModel), typeof(NodeInputView), new PropertyMetadata(null, (d, _) => ((NodeInputView)d).Follow()));

        private readonly EndpointLayout _layout = new();
        private readonly SerialDisposable _subscription = new();

        public NodeInputView()
        {
            Content = _layout.Root;
            Loaded += (_, _) => Follow();
            Unloaded += (_, _) => _subscription.Disposable = null;
        }

        public NodeInputViewModel? ViewModel
        {
            get => (NodeInputViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (NodeInputViewModel?)value;
        }

        private void Follow()
        {
            var vm = ViewModel;
            _subscription.Disposable = null;
            _layout.Clear();
            if (vm is null || !IsLoaded)
                return;
            _subscription.Disposable = new CompositeDisposable(
                _layout.Follow(vm, Dispatcher),
                vm.WhenAnyValue(i => i.HideEditorIfConnected)
                  .CombineLatest(vm.Connections.CountChanged.StartWith(vm.Connections.Count), (hide, count) => hide && count > 0)
                  .ObserveOn(Dispatcher)
                  .Subscribe(hidden => _layout.Editor.Visibility = hidden ? Visibility.Collapsed : Visibility.Visible));
        }
    }
}
