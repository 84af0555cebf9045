// Stand-in for the ReactiveUI.WPF package (not served): change notification of WPF dependency
// properties for WhenAnyValue and Bind.
using System;
using System.ComponentModel;
using Expression = System.Linq.Expressions.Expression;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;

namespace ReactiveUI
{
    /// <summary>
    /// Observes a property of a DependencyObject that is backed by a static XxxProperty field.
    /// </summary>
    internal class DependencyObjectObservableForProperty : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false)
        {
            // Checked by name first, so view models never load the WPF assemblies.
            if (beforeChanged || !Derives(type, "System.Windows.DependencyObject"))
                return 0;
            return HasProperty(type, propertyName) ? 6 : 0;
        }

        public IObservable<IObservedChange<object, object?>> GetNotificationForProperty(object sender, Expression expression, string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(FindProperty(sender.GetType(), propertyName)!, sender.GetType());
            return Observable.Create<IObservedChange<object, object?>>(observer =>
            {
                EventHandler handler = (_, _) => observer.OnNext(new ObservedChange<object, object?>(sender, expression, descriptor.GetValue(sender)));
                descriptor.AddValueChanged(sender, handler);
                return Disposable.Create(() => descriptor.RemoveValueChanged(sender, handler));
            });
        }

        internal static bool Derives(Type? type, string baseName)
        {
            for (; type != null; type = type.BaseType)
                if (type.FullName == baseName)
                    return true;
            return false;
        }

        private static bool HasProperty(Type type, string propertyName) => FindProperty(type, propertyName) != null;

        private static DependencyProperty? FindProperty(Type type, string propertyName) =>
            type.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as DependencyProperty;
    }
}
