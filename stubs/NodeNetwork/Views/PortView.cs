// Stand-in for the NodeNetwork package (not served): a port; dragging from it connects endpoints.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    /// <summary>
    /// Reports its centre to the view model, starts a connection drag on press and ends it on release:
    /// on the port under the pointer, else on this port, which connects nothing.
    /// </summary>
    public class PortView : UserControl, IViewFor<PortViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(PortViewModel), typeof(PortView), new PropertyMetadata(null, (d, _) => ((PortView)d).ReportCenter()));

        private NetworkView? _network;
        private bool _dragging;

        public PortView()
        {
            Content = new Ellipse { Width = 12, Height = 12, Fill = Brushes.Gray, Stroke = Brushes.White, StrokeThickness = 1 };
            Margin = new Thickness(2);
            Loaded += (_, _) => _network = ViewHost.FindAncestor<NetworkView>(this);
            Unloaded += (_, _) => _network = null;
            LayoutUpdated += (_, _) => ReportCenter();
            MouseLeftButtonDown += OnPress;
            MouseMove += OnMove;
            MouseLeftButtonUp += OnRelease;
            LostMouseCapture += (_, _) => EndDrag(this);
        }

        public PortViewModel? ViewModel
        {
            get => (PortViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (PortViewModel?)value;
        }

        /// <summary>
        /// Keeps the view model's centre point in network coordinates, for the connections drawn to it.
        /// </summary>
        private void ReportCenter()
        {
            if (ViewModel is null || _network is null || !_network.Surface.IsAncestorOf(this))
                return;
            var center = TranslatePoint(new Point(ActualWidth / 2, ActualHeight / 2), _network.Surface);
            if (center != ViewModel.CenterPoint)
                ViewModel.CenterPoint = center;
        }

        private void OnPress(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel?.Parent?.Parent?.Parent is null || _network is null)
                return;
            e.Handled = true;
            ViewModel.OnDragFromPort();
            _dragging = true;
            CaptureMouse();
        }

        private void OnMove(object sender, MouseEventArgs e)
        {
            if (_dragging && _network != null && ViewModel?.Parent.Parent?.Parent?.PendingConnection is { } pending)
                pending.LooseEnd = e.GetPosition(_network.Surface);
        }

        private void OnRelease(object sender, MouseButtonEventArgs e)
        {
            if (!_dragging || _network is null)
                return;
            e.Handled = true;
            EndDrag(_network.PortAt(e.GetPosition(_network.Surface)) ?? this);
        }

        /// <summary>
        /// Ends a drag once: the drop goes to the target port (this port when released elsewhere or when capture is lost).
        /// </summary>
        private void EndDrag(PortView target)
        {
            if (!_dragging)
                return;
            _dragging = false;
            ReleaseMouseCapture();
            target.ViewModel?.OnDropOnPort();
        }
    }
}
