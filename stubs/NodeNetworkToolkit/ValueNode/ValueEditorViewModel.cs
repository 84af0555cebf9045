// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Toolkit.ValueNode
{
    /// <summary>
    /// Endpoint editor holding a value; an unconnected input takes its value from here.
    /// </summary>
    public class ValueEditorViewModel<T> : NodeEndpointEditorViewModel
    {
        private T _value = default!;

        public ValueEditorViewModel()
        {
            ValueChanged = this.WhenAnyValue(vm => vm.Value);
        }

        public T Value
        {
            get => _value;
            set => this.RaiseAndSetIfChanged(ref _value, value);
        }

        /// <summary>
        /// The current value on subscription, then every change.
        /// </summary>
        public IObservable<T> ValueChanged { get; }
    }
}
