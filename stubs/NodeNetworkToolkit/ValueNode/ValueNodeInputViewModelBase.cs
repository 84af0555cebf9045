// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using System.Reactive;
using NodeNetwork.ViewModels;

namespace NodeNetwork.Toolkit.ValueNode
{
    /// <summary>
    /// The part of a value input that does not depend on the value type.
    /// </summary>
    public abstract class ValueNodeInputViewModelBase : NodeInputViewModel
    {
        /// <summary>
        /// Fires with the current value on subscription and then on every value change.
        /// </summary>
        public IObservable<Unit> UnitValueChanged { get; private protected set; } = null!;
    }
}
