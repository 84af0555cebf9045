// Stand-in for the ReactiveUI.WPF package (not served): activation of WPF views for WhenActivated.
using System;
using System.Reactive.Linq;
using System.Windows;

namespace ReactiveUI
{
    /// <summary>
    /// Activates a FrameworkElement on Loaded (a window when shown) and deactivates it on Unloaded
    /// (a window also when closed).
    /// </summary>
    internal class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view) => DependencyObjectObservableForProperty.Derives(view, "System.Windows.FrameworkElement") ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            var element = (FrameworkElement)view;
            var loaded = Observable.FromEvent<RoutedEventHandler, bool>(
                h => (_, _) =>
                {
                    // The blocks read template parts, so the template is applied before activation.
                    element.ApplyTemplate();
                    h(true);
                },
                h => element.Loaded += h,
                h => element.Loaded -= h);
            var unloaded = Observable.FromEvent<RoutedEventHandler, bool>(
                h => (_, _) => h(false),
                h => element.Unloaded += h,
                h => element.Unloaded -= h);
            var changes = loaded.Merge(unloaded);
            if (element is Window window)
                changes = changes.Merge(Observable.FromEvent<EventHandler, bool>(
                    h => (_, _) => h(false),
                    h => window.Closed += h,
                    h => window.Closed -= h));
            return Observable.Defer(() => element.IsLoaded ? changes.StartWith(true) : changes)
                .DistinctUntilChanged();
        }
    }
}
