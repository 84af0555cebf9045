using System.Windows;

// Default styles of the project's own controls (node view, editor views) live in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
