// Stand-in for the ReactiveUI.Events.WPF package (not served): element events as observables.
using System.Reactive.Linq;
using System.Windows.Input;

namespace System.Windows
{
    /// <summary>
    /// Each observable attaches its handler on subscribe and detaches it on dispose.
    /// </summary>
    public class FrameworkElementEvents
    {
        private readonly FrameworkElement _item;

        public FrameworkElementEvents(FrameworkElement item) => _item = item;

        public IObservable<RoutedEventArgs> Unloaded => Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
            h => (_, e) => h(e), h => _item.Unloaded += h, h => _item.Unloaded -= h);

        public IObservable<MouseEventArgs> MouseEnter => Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
            h => (_, e) => h(e), h => _item.MouseEnter += h, h => _item.MouseEnter -= h);

        public IObservable<MouseEventArgs> MouseLeave => Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
            h => (_, e) => h(e), h => _item.MouseLeave += h, h => _item.MouseLeave -= h);

        public IObservable<DependencyPropertyChangedEventArgs> DataContextChanged => Observable.FromEvent<DependencyPropertyChangedEventHandler, DependencyPropertyChangedEventArgs>(
            h => (_, e) => h(e), h => _item.DataContextChanged += h, h => _item.DataContextChanged -= h);
    }
}
