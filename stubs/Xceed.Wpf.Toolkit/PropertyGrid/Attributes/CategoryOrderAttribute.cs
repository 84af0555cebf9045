// Stand-in for the Extended.Wpf.Toolkit package (not served): the position of a category in the grid.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>
    /// Lower orders come first. A class and its bases may each order their own categories, so
    /// the grid reads them by reflection with inheritance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class CategoryOrderAttribute : Attribute
    {
        public CategoryOrderAttribute(string category, int order)
        {
            Category = category;
            Order = order;
        }

        public string Category { get; }

        public int Order { get; }
    }
}
