// Stand-in for the Dirkster.AvalonDock package (not served): maps the XAML namespace MainWindow.xaml uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://github.com/Dirkster99/AvalonDock", "AvalonDock")]
[assembly: XmlnsDefinition("https://github.com/Dirkster99/AvalonDock", "AvalonDock.Layout")]
