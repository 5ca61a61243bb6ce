using System.Windows;

// The default styles of TWindow, ShellWindow, TDatePicker, TCalendar, TCalendarDrop, TTittleEdit and
// PortraitEx are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
