// Stand-in for the Extended.Wpf.Toolkit package (not served): maps the XAML namespace PropertiesView.xaml uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.PropertyGrid")]
