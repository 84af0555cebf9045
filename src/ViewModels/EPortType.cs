namespace Intromat.ViewModels
{
    /// <summary>
    /// The kind of value a port carries. None is no port; Internal ports are never shown.
    /// </summary>
    public enum EPortType
    {
        None,
        Execution,
        Boolean,
        Integer,
        Float,
        String,
        Texture,
        Mesh,
        Internal
    }
}
