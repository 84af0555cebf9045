namespace Intromat.Views
{
    /// <summary>
    /// The kinds of file NewFileWindow can create.
    /// </summary>
    public enum ESupportedFileTypes
    {
        Network,
        Shader
    }
}
