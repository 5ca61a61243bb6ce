using System.Windows;

// The default styles of TWindow, TDatePicker, TCalendar and TCalendarDrop are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
