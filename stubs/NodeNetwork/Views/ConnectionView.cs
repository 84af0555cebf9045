// Stand-in for the NodeNetwork package (not served): draws a connection between its two ports.
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    /// <summary>
    /// Draws in network coordinates; NetworkView places it at the origin of its surface.
    /// </summary>
    public class ConnectionView : UserControl, IViewFor<ConnectionViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(ConnectionViewModel), typeof(ConnectionView), new PropertyMetadata(null, (d, _) => ((ConnectionView)d).Follow()));

        private readonly Path _path = new() { Stroke = Brushes.LightGray, StrokeThickness = 2, IsHitTestVisible = false };
        private readonly SerialDisposable _subscription = new();

        public ConnectionView()
        {
            Content = _path;
            IsHitTestVisible = false;
            Loaded += (_, _) => Follow();
            Unloaded += (_, _) => _subscription.Disposable = null;
        }

        public ConnectionViewModel? ViewModel
        {
            get => (ConnectionViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ConnectionViewModel?)value;
        }

        /// <summary>
        /// Redraws whenever either port moves.
        /// </summary>
        private void Follow()
        {
            var vm = ViewModel;
            _path.Data = null;
            _subscription.Disposable = null;
            if (vm is null || !IsLoaded)
                return;
            _subscription.Disposable = vm.WhenAnyValue(c => c.Output.Port.CenterPoint, c => c.Input.Port.CenterPoint, (from, to) => (from, to))
                                         .Subscribe(p => _path.Data = ConnectionGeometry.Create(
                                             ConnectionGeometry.ControlPoints(p.from, vm.Output.PortPosition, p.to, vm.Input.PortPosition)));
        }
    }
}
