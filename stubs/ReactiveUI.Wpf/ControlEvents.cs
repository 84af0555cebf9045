// Stand-in for the ReactiveUI.Events.WPF package (not served): control events as observables.
using System.Reactive.Linq;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public static class ControlEventsMixin
    {
        /// <summary>The events of the control as observables.</summary>
        public static ControlEvents Events(this Control item) => new(item);
    }

    /// <summary>
    /// The element events plus MouseDoubleClick.
    /// </summary>
    public class ControlEvents : FrameworkElementEvents
    {
        private readonly Control _item;

        public ControlEvents(Control item) : base(item) => _item = item;

        public IObservable<MouseButtonEventArgs> MouseDoubleClick => Observable.FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
            h => (_, e) => h(e), h => _item.MouseDoubleClick += h, h => _item.MouseDoubleClick -= h);
    }
}
