// Stand-in for the NodeNetwork package (not served): draws the connection being dragged.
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
    /// Draws from the port the drag started at to the pointer, in network coordinates.
    /// </summary>
    public class PendingConnectionView : UserControl, IViewFor<PendingConnectionViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(PendingConnectionViewModel), typeof(PendingConnectionView),
            new PropertyMetadata(null, (d, _) => ((PendingConnectionView)d).Follow()));

        private readonly Path _path = new() { Stroke = Brushes.White, StrokeThickness = 2, StrokeDashArray = { 4, 2 }, IsHitTestVisible = false };
        private readonly SerialDisposable _subscription = new();

        public PendingConnectionView()
        {
            Content = _path;
            IsHitTestVisible = false;
            Loaded += (_, _) => Follow();
            Unloaded += (_, _) => _subscription.Disposable = null;
        }

        public PendingConnectionViewModel? ViewModel
        {
            get => (PendingConnectionViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (PendingConnectionViewModel?)value;
        }

        private void Follow()
        {
            var vm = ViewModel;
            _path.Data = null;
            _subscription.Disposable = null;
            if (vm is null || !IsLoaded)
                return;
            _subscription.Disposable = vm.WhenAnyValue(p => p.Origin.Port.CenterPoint, p => p.LooseEnd, (from, to) => (from, to))
                                         .Subscribe(p =>
                                         {
                                             var side = vm.Origin.PortPosition;
                                             var otherSide = side == PortPosition.Right ? PortPosition.Left : PortPosition.Right;
                                             _path.Data = ConnectionGeometry.Create(ConnectionGeometry.ControlPoints(p.from, side, p.to, otherSide));
                                         });
        }
    }
}
