// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
namespace NodeNetwork.Toolkit.ValueNode
{
    /// <summary>
    /// What an input does with a value when the network is invalid. No validator exists here, so every
    /// value is forwarded.
    /// </summary>
    public enum ValidationAction
    {
        IgnoreValidation,
        PushDefaultValue
    }
}
