// Stand-in for the Extended.Wpf.Toolkit package (not served): explicit settings for named grid rows.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// Overrides the metadata of the rows named in TargetProperties; unset values keep the
    /// descriptor's own.
    /// </summary>
    public class PropertyDefinition
    {
        public string? Category { get; set; }

        public string? Description { get; set; }

        public bool? IsBrowsable { get; set; }

        public string? DisplayName { get; set; }

        public IList<string> TargetProperties { get; set; } = new List<string>();
    }

    public class PropertyDefinitionCollection : Collection<PropertyDefinition>
    {
    }
}
