namespace Intromat.Interfaces
{
    /// <summary>
    /// An item of the explorer tree.
    /// </summary>
    public interface ITreeItem
    {
        string Name { get; }
        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }
    }
}
