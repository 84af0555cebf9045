// Stand-in for the NodeNetwork package (not served): shows a network's nodes and connections and handles
// the gestures on them (plain, no zoom, pan or styling).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DynamicData;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    /// <summary>
    /// Nodes sit at their Position on a canvas, connections are drawn below them and the pending connection above.
    /// Dragging a node moves the selected nodes, Delete removes them, a right-button drag over empty space cuts
    /// the connections it crosses, and a node dropped from the node list is added at the drop point.
    /// </summary>
    public class NetworkView : UserControl, IViewFor<NetworkViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(NetworkViewModel), typeof(NetworkView), new PropertyMetadata(null, (d, e) => ((NetworkView)d).Show((NetworkViewModel?)e.NewValue)));

        public delegate void NodeMoveStartDelegate(object sender, NodeMoveStartEventArgs e);

        public delegate void NodeMoveEndDelegate(object sender, NodeMoveEndEventArgs e);

        public class NodeMoveStartEventArgs : EventArgs
        {
            public NodeMoveStartEventArgs(IEnumerable<NodeViewModel> nodes)
            {
                Nodes = nodes;
            }

            public IEnumerable<NodeViewModel> Nodes { get; }
        }

        public class NodeMoveEndEventArgs : EventArgs
        {
            public NodeMoveEndEventArgs(IEnumerable<NodeViewModel> nodes)
            {
                Nodes = nodes;
            }

            public IEnumerable<NodeViewModel> Nodes { get; }
        }

        /// <summary>
        /// Raised once before a node drag changes any Position.
        /// </summary>
        public event NodeMoveStartDelegate? NodeMoveStart;

        /// <summary>
        /// Raised once after the drag wrote the final Positions, with the same nodes as NodeMoveStart.
        /// </summary>
        public event NodeMoveEndDelegate? NodeMoveEnd;

        private readonly ItemsControl _connections = LayerOnCanvas();
        private readonly ItemsControl _nodes = LayerOnCanvas();
        private readonly ViewHost _pending = new() { IsHitTestVisible = false };
        private readonly Line _cutLine = new() { Stroke = Brushes.Red, StrokeThickness = 1, StrokeDashArray = { 4, 2 }, Visibility = Visibility.Collapsed, IsHitTestVisible = false };
        private readonly SerialDisposable _subscriptions = new();

        private bool _pressed;
        private bool _moving;
        private Point _pressPoint;
        private List<NodeViewModel> _movedNodes = new();
        private List<Point> _startPositions = new();
        private bool _cutting;

        public NetworkView()
        {
            Surface = new Canvas();
            Surface.Children.Add(_connections);
            Surface.Children.Add(_nodes);
            Surface.Children.Add(_pending);
            Surface.Children.Add(_cutLine);
            Content = Surface;
            Background = Brushes.Transparent;
            ClipToBounds = true;
            Focusable = true;
            AllowDrop = true;

            MouseLeftButtonDown += OnLeftPress;
            MouseMove += OnMove;
            MouseLeftButtonUp += (_, _) => EndNodeDrag();
            MouseRightButtonDown += OnRightPress;
            MouseRightButtonUp += OnRightRelease;
            LostMouseCapture += (_, _) =>
            {
                EndNodeDrag();
                _cutting = false;
                _cutLine.Visibility = Visibility.Collapsed;
            };
            KeyDown += OnKey;
            Drop += OnDrop;
        }

        public NetworkViewModel? ViewModel
        {
            get => (NetworkViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (NetworkViewModel?)value;
        }

        /// <summary>
        /// The canvas in whose coordinates nodes, ports and connections are placed.
        /// </summary>
        internal Canvas Surface { get; }

        private static ItemsControl LayerOnCanvas() =>
            new() { ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Canvas))) };

        /// <summary>
        /// Builds a host per node and connection of the view model, on the UI thread, and follows the pending one.
        /// </summary>
        private void Show(NetworkViewModel? vm)
        {
            _subscriptions.Disposable = null;
            _nodes.ItemsSource = null;
            _connections.ItemsSource = null;
            _pending.ViewModel = null;
            if (vm is null)
                return;

            _subscriptions.Disposable = new CompositeDisposable(
                vm.Nodes.Connect()
                  .ObserveOn(Dispatcher)
                  .Transform(node => new NodeHost(node))
                  .DisposeMany()
                  .Bind(out ReadOnlyObservableCollection<NodeHost> nodes)
                  .Subscribe(),
                vm.Connections.Connect()
                  .ObserveOn(Dispatcher)
                  .Transform(connection => new ViewHost { ViewModel = connection, IsHitTestVisible = false })
                  .Bind(out ReadOnlyObservableCollection<ViewHost> connections)
                  .Subscribe(),
                vm.WhenAnyValue(v => v.PendingConnection)
                  .ObserveOn(Dispatcher)
                  .Subscribe(pending => _pending.ViewModel = pending));
            _nodes.ItemsSource = nodes;
            _connections.ItemsSource = connections;
        }

        /// <summary>
        /// The port view under a point of the surface, if any.
        /// </summary>
        internal PortView? PortAt(Point point)
        {
            var hit = VisualTreeHelper.HitTest(Surface, point)?.VisualHit;
            var port = ViewHost.FindAncestor<PortView>(hit);
            return port?.ViewModel is null ? null : port;
        }

        /// <summary>
        /// A press that no part of a node handled (ports, thumbs and editors do) selects that node and may start
        /// a drag of the selection; a press on empty space clears the selection.
        /// </summary>
        private void OnLeftPress(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel is null)
                return;
            // A custom node view focuses itself on press; otherwise the network takes focus, for the Delete key.
            if (Keyboard.FocusedElement is not NodeViewBase)
                Focus();
            var host = ViewHost.FindAncestor<NodeHost>(e.OriginalSource as DependencyObject);
            if (host is null)
            {
                ViewModel.ClearSelection();
                return;
            }
            if (!host.Node.IsSelected)
            {
                if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                    ViewModel.ClearSelection();
                host.Node.IsSelected = true;
            }
            _pressed = true;
            _pressPoint = e.GetPosition(Surface);
            CaptureMouse();
            e.Handled = true;
        }

        private void OnMove(object sender, MouseEventArgs e)
        {
            var point = e.GetPosition(Surface);
            if (_cutting)
            {
                _cutLine.X2 = point.X;
                _cutLine.Y2 = point.Y;
                return;
            }
            if (!_pressed || ViewModel is null)
                return;
            var delta = point - _pressPoint;
            if (!_moving)
            {
                if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance &&
                    Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance)
                    return;
                _moving = true;
                _movedNodes = ViewModel.SelectedNodes.Items.ToList();
                _startPositions = _movedNodes.Select(node => node.Position).ToList();
                NodeMoveStart?.Invoke(this, new NodeMoveStartEventArgs(_movedNodes));
            }
            for (var i = 0; i < _movedNodes.Count; i++)
                _movedNodes[i].Position = _startPositions[i] + delta;
        }

        /// <summary>
        /// Ends a press once; a drag that moved raises NodeMoveEnd with the nodes it moved.
        /// </summary>
        private void EndNodeDrag()
        {
            if (!_pressed)
                return;
            _pressed = false;
            ReleaseMouseCapture();
            if (!_moving)
                return;
            _moving = false;
            NodeMoveEnd?.Invoke(this, new NodeMoveEndEventArgs(_movedNodes));
        }

        private void OnRightPress(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel is null || ViewHost.FindAncestor<NodeHost>(e.OriginalSource as DependencyObject) != null)
                return;
            var point = e.GetPosition(Surface);
            _cutLine.X1 = _cutLine.X2 = point.X;
            _cutLine.Y1 = _cutLine.Y2 = point.Y;
            _cutLine.Visibility = Visibility.Visible;
            _cutting = true;
            CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// Marks the connections the cut line crosses and lets the view model remove them.
        /// </summary>
        private void OnRightRelease(object sender, MouseButtonEventArgs e)
        {
            if (!_cutting || ViewModel is null)
                return;
            _cutting = false;
            ReleaseMouseCapture();
            _cutLine.Visibility = Visibility.Collapsed;
            e.Handled = true;
            var a = new Point(_cutLine.X1, _cutLine.Y1);
            var b = e.GetPosition(Surface);
            var marked = ViewModel.Connections.Items.Where(c => ConnectionGeometry.Crosses(
                ConnectionGeometry.ControlPoints(c.Output.Port.CenterPoint, c.Output.PortPosition, c.Input.Port.CenterPoint, c.Input.PortPosition), a, b)).ToList();
            if (marked.Count == 0)
                return;
            foreach (var connection in marked)
                connection.IsMarkedForDelete = true;
            ViewModel.FinishCut();
        }

        private void OnKey(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Delete || ViewModel is null || e.OriginalSource is TextBoxBase)
                return;
            ViewModel.OnDeleteSelectedNodes();
            e.Handled = true;
        }

        /// <summary>
        /// Adds a node dragged in from the node list (data format NodeViewModel) at the drop point.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            var node = e.Data.GetData(typeof(NodeViewModel)) as NodeViewModel;
            if (ViewModel is null || node is null)
                return;
            node.Position = e.GetPosition(Surface);
            ViewModel.Nodes.Add(node);
            e.Handled = true;
        }

        /// <summary>
        /// Holds a node's view at the node's Position on the surface.
        /// </summary>
        internal class NodeHost : ViewHost, IDisposable
        {
            private readonly IDisposable _position;

            public NodeHost(NodeViewModel node)
            {
                Node = node;
                ViewModel = node;
                _position = node.WhenAnyValue(n => n.Position).ObserveOn(Dispatcher).Subscribe(p =>
                {
                    Canvas.SetLeft(this, p.X);
                    Canvas.SetTop(this, p.Y);
                });
            }

            public NodeViewModel Node { get; }

            public void Dispose() => _position.Dispose();
        }
    }
}
