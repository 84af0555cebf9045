// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Toolkit.ValueNode
{
    /// <summary>
    /// Input whose value comes from its connected output, else from its editor, else default(T).
    /// </summary>
    public class ValueNodeInputViewModel<T> : ValueNodeInputViewModelBase
    {
        private readonly BehaviorSubject<T> _valueChanged = new(default!);

        public ValueNodeInputViewModel(ValidationAction connectionChangedValidationAction, ValidationAction connectedValueChangedValidationAction)
        {
            ValueChanged = _valueChanged.AsObservable();
            UnitValueChanged = _valueChanged.Select(_ => Unit.Default);

            var editorValue = this.WhenAnyValue(vm => vm.Editor)
                .Select(e => e is ValueEditorViewModel<T> editor ? editor.ValueChanged : Observable.Return(default(T)!))
                .Switch();

            // Subscribed here, not on demand, so Value is current even when nobody listens.
            Connections.Connect()
                .Select(_ => Unit.Default)
                .StartWith(Unit.Default)
                .Select(_ => Connections.Items.FirstOrDefault()?.Output as ValueNodeOutputViewModel<T>)
                .DistinctUntilChanged()
                .Select(output => output == null
                    ? editorValue
                    : output.WhenAnyValue(o => o.Value).Select(v => v ?? Observable.Return(default(T)!)).Switch())
                .Switch()
                .Subscribe(v =>
                {
                    Value = v;
                    this.RaisePropertyChanged(nameof(Value));
                    _valueChanged.OnNext(v);
                });
        }

        /// <summary>
        /// Only outputs of the same value type can feed this input.
        /// </summary>
        protected override bool AcceptsConnectionFrom(NodeOutputViewModel output) => output is ValueNodeOutputViewModel<T>;

        /// <summary>
        /// The current value; it may be set from the render thread.
        /// </summary>
        public T Value { get; private set; } = default!;

        /// <summary>
        /// The current value on subscription, then every change, repeated values included.
        /// </summary>
        public IObservable<T> ValueChanged { get; }
    }
}
