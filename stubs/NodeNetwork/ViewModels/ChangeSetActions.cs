// Stand-in for the NodeNetwork package (not served): helper that runs an action per added and removed item.
using System;
using DynamicData;

namespace NodeNetwork.ViewModels
{
    internal static class ChangeSetActions
    {
        /// <summary>
        /// Calls onAdd for every item a change set adds and onRemove for every item it removes (replace does both).
        /// </summary>
        public static IDisposable OnItems<T>(this IObservable<IChangeSet<T>> source, Action<T> onAdd, Action<T> onRemove) where T : notnull =>
            source.Subscribe(changes =>
            {
                foreach (var change in changes)
                {
                    switch (change.Reason)
                    {
                        case ListChangeReason.Add:
                            onAdd(change.Item.Current);
                            break;
                        case ListChangeReason.Replace:
                            if (change.Item.Previous.HasValue)
                                onRemove(change.Item.Previous.Value);
                            onAdd(change.Item.Current);
                            break;
                        case ListChangeReason.Remove:
                            onRemove(change.Item.Current);
                            break;
                        case ListChangeReason.AddRange:
                            foreach (var item in change.Range)
                                onAdd(item);
                            break;
                        case ListChangeReason.RemoveRange:
                        case ListChangeReason.Clear:
                            foreach (var item in change.Range)
                                onRemove(item);
                            break;
                    }
                }
            });
    }
}
