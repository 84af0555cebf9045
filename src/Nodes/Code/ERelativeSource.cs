namespace Intromat.Nodes.Code
{
    /// <summary>
    /// Where a literal takes its value from. Custom comes first, so a literal with only Value set
    /// evaluates to it.
    /// </summary>
    public enum ERelativeSource
    {
        Custom,
        Parent,
        Input
    }
}
