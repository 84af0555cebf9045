// Stand-in for the NodeNetwork package (not served): a generic node: its name and its endpoints by side.
using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DynamicData;
using DynamicData.Binding;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    /// <summary>
    /// Shows the name above two columns of endpoint views (left and right by PortPosition, ordered by SortIndex).
    /// Background is drawn behind the whole node.
    /// </summary>
    public class NodeView : UserControl, IViewFor<NodeViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(NodeViewModel), typeof(NodeView), new PropertyMetadata(null, (d, _) => ((NodeView)d).Follow()));

        private readonly TextBlock _name = new() { Foreground = Brushes.White, FontWeight = FontWeights.Bold, Margin = new Thickness(4) };
        private readonly ItemsControl _left = new() { VerticalAlignment = VerticalAlignment.Top };
        private readonly ItemsControl _right = new() { VerticalAlignment = VerticalAlignment.Top };
        private readonly Border _border = new() { BorderThickness = new Thickness(1) };
        private readonly SerialDisposable _subscription = new();

        public NodeView()
        {
            var columns = new Grid();
            columns.ColumnDefinitions.Add(new ColumnDefinition());
            columns.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetColumn(_right, 1);
            columns.Children.Add(_left);
            columns.Children.Add(_right);
            var panel = new StackPanel();
            panel.Children.Add(_name);
            panel.Children.Add(columns);
            _border.Child = panel;
            Content = _border;
            Background = Brushes.DimGray;
            Foreground = Brushes.White;
            Loaded += (_, _) => Follow();
            Unloaded += (_, _) => _subscription.Disposable = null;
        }

        public NodeViewModel? ViewModel
        {
            get => (NodeViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (NodeViewModel?)value;
        }

        /// <summary>
        /// Follows the loaded view model's name, selection and endpoints (endpoint lists may change on any thread).
        /// </summary>
        private void Follow()
        {
            var vm = ViewModel;
            _subscription.Disposable = null;
            _name.Text = null;
            _left.ItemsSource = _right.ItemsSource = null;
            if (vm is null || !IsLoaded)
                return;

            // All inputs and outputs are listed here, whatever the node's collapse state or each
            // endpoint's visibility setting; NodeNetwork's own node view shows only the endpoints
            // its view model reports as visible.
            var endpoints = vm.Inputs.Connect().Transform(e => (Endpoint)e)
                              .Or(vm.Outputs.Connect().Transform(e => (Endpoint)e))
                              .AutoRefresh(e => e.PortPosition)
                              .AutoRefresh(e => e.SortIndex);
            _subscription.Disposable = new CompositeDisposable(
                vm.WhenAnyValue(n => n.Name).ObserveOn(Dispatcher).Subscribe(name => _name.Text = name),
                vm.WhenAnyValue(n => n.IsSelected).ObserveOn(Dispatcher)
                  .Subscribe(selected => _border.BorderBrush = selected ? Brushes.Orange : Brushes.Black),
                Column(endpoints, PortPosition.Left, out var left),
                Column(endpoints, PortPosition.Right, out var right));
            _left.ItemsSource = left;
            _right.ItemsSource = right;
        }

        private IDisposable Column(IObservable<IChangeSet<Endpoint>> endpoints, PortPosition side, out ReadOnlyObservableCollection<ViewHost> views) =>
            endpoints.Filter(e => e.PortPosition == side)
                     .Sort(SortExpressionComparer<Endpoint>.Ascending(e => e.SortIndex))
                     .ObserveOn(Dispatcher)
                     .Transform(e => new ViewHost { ViewModel = e })
                     .Bind(out views)
                     .Subscribe();
    }
}
