// Stand-in for the Extended.Wpf.Toolkit package (not served): a grid of the selected object's
// properties, one expander per category, with a label and an editor per row.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// Shows the properties TypeDescriptor gives for SelectedObject. Categories follow the
    /// object's CategoryOrderAttributes (unordered ones after), rows their PropertyOrderAttribute.
    /// A PropertyDefinition naming a row overrides its metadata; rows no definition names keep
    /// their own. Setting either property rebuilds the rows.
    /// </summary>
    public class PropertyGrid : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
            new PropertyMetadata(null, (d, _) => ((PropertyGrid) d).Rebuild()));

        public static readonly DependencyProperty PropertyDefinitionsProperty = DependencyProperty.Register(
            nameof(PropertyDefinitions), typeof(PropertyDefinitionCollection), typeof(PropertyGrid),
            new PropertyMetadata(null, (d, _) => ((PropertyGrid) d).Rebuild()));

        public object? SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        public PropertyDefinitionCollection? PropertyDefinitions
        {
            get => (PropertyDefinitionCollection?) GetValue(PropertyDefinitionsProperty);
            set => SetValue(PropertyDefinitionsProperty, value);
        }

        private void Rebuild()
        {
            var target = SelectedObject;
            Content = null;
            if (target == null) return;

            var categoryOrder = new Dictionary<string, int>();
            foreach (var attribute in target.GetType().GetCustomAttributes<CategoryOrderAttribute>(true))
                categoryOrder.TryAdd(attribute.Category, attribute.Order);

            var rows = TypeDescriptor.GetProperties(target).Cast<PropertyDescriptor>()
                .Select(p => new Row(p, PropertyDefinitions?.FirstOrDefault(d => d.TargetProperties.Contains(p.Name))))
                .Where(r => r.Definition?.IsBrowsable ?? r.Descriptor.IsBrowsable);

            var panel = new StackPanel();
            Grid.SetIsSharedSizeScope(panel, true);
            foreach (var category in rows.GroupBy(r => r.Category)
                         .OrderBy(c => categoryOrder.TryGetValue(c.Key, out var order) ? order : int.MaxValue))
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "Label" });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                foreach (var row in category.OrderBy(r => r.Order))
                {
                    // Here the description becomes the label's tooltip, while the toolkit's grid
                    // shows the selected row's description in a summary area below the rows.
                    var label = new TextBlock
                    {
                        Text = row.DisplayName, Margin = new Thickness(4, 2, 8, 2), VerticalAlignment = VerticalAlignment.Center,
                        ToolTip = string.IsNullOrEmpty(row.Description) ? null : row.Description
                    };
                    var editor = CreateEditor(target, row.Descriptor);
                    Grid.SetRow(label, grid.RowDefinitions.Count);
                    Grid.SetRow(editor, grid.RowDefinitions.Count);
                    Grid.SetColumn(editor, 1);
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.Children.Add(label);
                    grid.Children.Add(editor);
                }

                panel.Children.Add(new Expander
                {
                    Header = new TextBlock { Text = category.Key, FontWeight = FontWeights.Bold },
                    IsExpanded = true, Content = grid
                });
            }

            // The stub shows only the category expanders, without the title, search box and sort
            // buttons that the toolkit's grid puts above them.
            Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        /// <summary>
        /// An EditorAttribute naming an ITypeEditor wins; otherwise writable string, int and bool
        /// properties get a text box or check box bound to the property, and the rest read-only text.
        /// </summary>
        private static FrameworkElement CreateEditor(object target, PropertyDescriptor descriptor)
        {
            var editorType = descriptor.Attributes.OfType<EditorAttribute>()
                .Select(a => Type.GetType(a.EditorTypeName))
                .FirstOrDefault(t => typeof(ITypeEditor).IsAssignableFrom(t));
            if (editorType != null)
                return ((ITypeEditor) Activator.CreateInstance(editorType)!).ResolveEditor(new PropertyItem(descriptor));

            var binding = new Binding(descriptor.Name) { Source = target };
            // Only writable string, int and bool properties get an editor in this stub, and every
            // other type shows as read-only text; the toolkit's grid has built-in editors for more
            // types, such as enums, doubles and dates.
            if (descriptor.IsReadOnly ||
                (descriptor.PropertyType != typeof(string) && descriptor.PropertyType != typeof(int) &&
                 descriptor.PropertyType != typeof(bool)))
            {
                var text = new TextBlock { Margin = new Thickness(4, 2, 4, 2) };
                text.SetBinding(TextBlock.TextProperty, binding);
                return text;
            }

            if (descriptor.PropertyType == typeof(bool))
            {
                var check = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
                check.SetBinding(ToggleButton.IsCheckedProperty, binding);
                return check;
            }

            var box = new TextBox();
            box.SetBinding(TextBox.TextProperty, binding);
            return box;
        }

        /// <summary>
        /// A descriptor with the definition that names it, if any.
        /// </summary>
        private sealed record Row(PropertyDescriptor Descriptor, PropertyDefinition? Definition)
        {
            public string Category => Definition?.Category ?? Descriptor.Category;

            public string DisplayName => Definition?.DisplayName ?? Descriptor.DisplayName;

            public string Description => Definition?.Description ?? Descriptor.Description;

            public int Order => (Descriptor.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute)?.Order
                                ?? int.MaxValue;
        }
    }
}
