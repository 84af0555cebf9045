// Stand-in for the Extended.Wpf.Toolkit package (not served): one row of the grid, as an editor sees it.
using System.ComponentModel;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyItem
    {
        internal PropertyItem(PropertyDescriptor propertyDescriptor)
        {
            PropertyDescriptor = propertyDescriptor;
        }

        public PropertyDescriptor PropertyDescriptor { get; }
    }
}
