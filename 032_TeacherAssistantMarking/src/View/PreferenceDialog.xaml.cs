/*
 * Modal preferences dialog that binds to itself and sets IsPreferencing while open; OnOK clears
 * the flag and saves the settings, while OnCancel clears it and reloads them.
 */
using PropertyChanged;
using System.Windows;

namespace TeacherAssistant.Marking.View
{
   [AddINotifyPropertyChangedInterface()]
   sealed partial class PreferenceDialog
   {
      private PreferenceDialog(Window owner)
      {
         InitializeComponent();
         Properties.Settings.Default.IsPreferencing = true;
         // XAML bindings resolve against this dialog's own properties.
         DataContext = this;
         Owner = owner;
      }
      protected override void OnOK()
      {
         Properties.Settings.Default.IsPreferencing = false;
         Properties.Settings.Default.Save();
      }
      protected override void OnCancel()
      {
         Properties.Settings.Default.IsPreferencing = false;
         // Reload restores the last saved values, so edits made in the dialog are discarded.
         Properties.Settings.Default.Reload();
      }
      internal static void ShowDialog(Window owner) { new PreferenceDialog(owner).ShowDialog(); }
   }
}
