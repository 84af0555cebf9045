// Stand-in for the NodeNetwork package (not served): Rx and binding helpers the views use.
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using DynamicData;
using ReactiveUI;

namespace NodeNetwork.Utilities
{
    public static class UtilityExtensions
    {
        /// <summary>
        /// Pairs every value with the one before it; the first pair starts with default(T).
        /// </summary>
        public static IObservable<(T OldValue, T NewValue)> PairWithPreviousValue<T>(this IObservable<T> source) =>
            source.Scan((OldValue: default(T)!, NewValue: default(T)!), (pair, value) => (pair.NewValue, value));

        /// <summary>
        /// Shows the view model's list (following its replacement) as an observable collection in the view property.
        /// </summary>
        public static IDisposable BindList<TView, TViewModel, TData, TProperty>(this TView view, TViewModel viewModel,
            Expression<Func<TViewModel, IObservableList<TData>>> vmProperty, Expression<Func<TView, TProperty>> viewProperty)
            where TView : class, IViewFor<TViewModel>
            where TViewModel : class
            where TData : notnull
        {
            var member = (MemberExpression)viewProperty.Body;
            var current = new SerialDisposable();
            var subscription = viewModel.WhenAnyValue(vmProperty).Subscribe(list =>
            {
                if (list is null)
                {
                    current.Disposable = null;
                    return;
                }
                current.Disposable = list.Connect().Bind(out ReadOnlyObservableCollection<TData> items).Subscribe();
                var target = Evaluate(member.Expression!, view);
                if (target != null)
                    SetMember(member.Member, target, items);
            });
            return new CompositeDisposable(subscription, current);
        }

        /// <summary>
        /// Walks a member chain from the parameter; a null link gives null.
        /// </summary>
        private static object? Evaluate(Expression expression, object root)
        {
            if (expression is not MemberExpression member)
                return root;
            var owner = Evaluate(member.Expression!, root);
            return owner is null ? null : member.Member switch
            {
                PropertyInfo p => p.GetValue(owner),
                FieldInfo f => f.GetValue(owner),
                _ => null
            };
        }

        private static void SetMember(MemberInfo member, object target, object value)
        {
            if (member is PropertyInfo p)
                p.SetValue(target, value);
            else
                ((FieldInfo)member).SetValue(target, value);
        }
    }
}
