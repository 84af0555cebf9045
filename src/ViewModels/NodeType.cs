namespace Intromat.ViewModels
{
    /// <summary>
    /// The kind of a node, which picks its header colour.
    /// </summary>
    public enum NodeType
    {
        Special,
        Literal,
        Code,
        Group
    }
}
