using System.Windows;

// The generic theme dictionary, Themes/Generic.xaml, holds the FilterableComboBox style.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
