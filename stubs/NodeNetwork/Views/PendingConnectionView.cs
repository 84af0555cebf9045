// Stand-in for the NodeNetwork package (not served): draws the connection being dragged.
using System;
using System.Windows.Media;
using System.Windows.Shapes;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    /// <summary>
    /// Draws from the port the drag started at to the pointer.
    /// </summary>
    public class PendingConnectionView : PathView<PendingConnectionViewModel>
    {
        public PendingConnectionView() : base(new Path { Stroke = Brushes.White, StrokeThickness = 2, StrokeDashArray = { 4, 2 }, IsHitTestVisible = false })
        {
        }

        protected override IDisposable Follow(PendingConnectionViewModel vm)
        {
            return vm.WhenAnyValue(p => p.Origin.Port.CenterPoint, p => p.LooseEnd, (from, to) => (from, to))
                     .Subscribe(p =>
                     {
                         var side = vm.Origin.PortPosition;
                         var otherSide = side == PortPosition.Right ? PortPosition.Left : PortPosition.Right;
                         _path.Data = ConnectionGeometry.Create(ConnectionGeometry.ControlPoints(p.from, side, p.to, otherSide));
                     });
        }
    }
}
