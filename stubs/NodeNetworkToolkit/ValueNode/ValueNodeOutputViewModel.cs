// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using System.Reactive.Linq;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Toolkit.ValueNode
{
    /// <summary>
    /// Output that produces a stream of values; connected inputs subscribe to it.
    /// </summary>
    public class ValueNodeOutputViewModel<T> : NodeOutputViewModel
    {
        private IObservable<T> _value = null!;
        private readonly ObservableAsPropertyHelper<T> _currentValue;
        private bool _valueCompleted;

        public ValueNodeOutputViewModel()
        {
            // Subscribed at once, so a node's Value stream runs (and its side effects, such as a preview) before
            // anything is connected. It also notes when the current Value stream completes.
            this.WhenAnyValue(vm => vm.Value)
                .Select(v =>
                {
                    _valueCompleted = false;
                    return v?.Do(_ => { }, () => _valueCompleted = true) ?? Observable.Return(default(T)!);
                })
                .Switch()
                .ToProperty(this, vm => vm.CurrentValue, out _currentValue);
        }

        /// <summary>
        /// The values this output produces; null means no value yet. The stream is shared, so this output's own
        /// subscription, a preview and the connected inputs run it once, and a late subscriber gets the latest value.
        /// </summary>
        public IObservable<T> Value
        {
            get => _value;
            set => this.RaiseAndSetIfChanged(ref _value, value?.Replay(1).RefCount()!);
        }

        /// <summary>
        /// The latest value of the current Value stream.
        /// </summary>
        public T CurrentValue => _currentValue.Value;

        /// <summary>
        /// False once the current Value stream has completed: its last value is final.
        /// </summary>
        protected override bool CarriesChanges => !_valueCompleted;
    }
}
