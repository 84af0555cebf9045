// Stand-in for the Extended.Wpf.Toolkit package (not served): a custom value editor for grid rows.
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    /// <summary>
    /// Named by a row's EditorAttribute; the grid shows what ResolveEditor returns as the row's value.
    /// </summary>
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}
