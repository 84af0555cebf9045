/*
 * Supplies the property-grid editor for endpoint properties: it takes the endpoint's own editor
 * view model from the EndpointPropertyDescriptor and shows it in a ViewModelViewHost, which
 * resolves the matching view through the registered view locator.
 */
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using NodeNetwork.ViewModels;

namespace Intromat.ViewModels
{
    public class EndpointEditor : ITypeEditor
    {
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            // The cast requires each property this editor serves to come from an
            // EndpointPropertyDescriptor.
            NodeEndpointEditorViewModel vm = ((EndpointPropertyDescriptor)propertyItem.PropertyDescriptor).Endpoint.Editor;

            return new ViewModelViewHost
            {
                ViewModel = vm,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch
            };
        }
    }
}
