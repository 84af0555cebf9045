// Stand-in for the NodeNetwork package (not served): enums of the view models.
namespace NodeNetwork.ViewModels
{
    /// <summary>
    /// Side of the node on which an endpoint's port is drawn.
    /// </summary>
    public enum PortPosition
    {
        Left,
        Right
    }

    /// <summary>
    /// Whether an endpoint is shown; the default is shown.
    /// </summary>
    public enum EndpointVisibility
    {
        Visible,
        Hidden
    }

    /// <summary>
    /// The axes along which a node may be resized.
    /// </summary>
    public enum ResizeOrientation
    {
        HorizontalAndVertical
    }
}
