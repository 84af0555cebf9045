// Stand-in for the Dirkster.AvalonDock package (not served): the themes namespace App imports.
namespace AvalonDock.Themes
{
    /// <summary>
    /// Look of a docking manager; the stand-in has only its built-in look.
    /// </summary>
    public abstract class Theme
    {
    }
}
