namespace Intromat.Interfaces
{
    /// <summary>
    /// Something saved to disk that tracks unsaved changes.
    /// </summary>
    public interface IFile
    {
        bool IsDirty { get; set; }
    }
}
