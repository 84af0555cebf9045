// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using NodeNetwork.ViewModels;

namespace NodeNetwork.Toolkit.ValueNode
{
    /// <summary>
    /// Input that collects a list of values. The project names it only as a parameter type.
    /// </summary>
    public class ValueListNodeInputViewModel<T> : NodeInputViewModel
    {
    }
}
