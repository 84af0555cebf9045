// Stand-in for the NodeNetwork package (not served): draws a connection between its two ports.
using System;
using System.Windows.Media;
using System.Windows.Shapes;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    public class ConnectionView : PathView<ConnectionViewModel>
    {
        public ConnectionView() : base(new Path { Stroke = Brushes.LightGray, StrokeThickness = 2, IsHitTestVisible = false })
        {
        }

        protected override IDisposable Follow(ConnectionViewModel vm)
        {
            return vm.WhenAnyValue(c => c.Output.Port.CenterPoint, c => c.Input.Port.CenterPoint, (from, to) => (from, to))
                     .Subscribe(p => _path.Data = ConnectionGeometry.Create(
                         ConnectionGeometry.ControlPoints(p.from, vm.Output.PortPosition, p.to, vm.Input.PortPosition)));
        }
    }
}
