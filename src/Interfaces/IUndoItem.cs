namespace Intromat.Interfaces
{
    /// <summary>
    /// One undoable change. Redo applies it, Undo takes it back; File is the file it marks dirty.
    /// </summary>
    public interface IUndoItem
    {
        void Undo();
        void Redo();
        IFile File { get; }
    }
}
