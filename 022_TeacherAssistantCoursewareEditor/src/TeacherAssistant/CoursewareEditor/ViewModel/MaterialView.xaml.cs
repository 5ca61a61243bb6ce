/*
 * Closes this view when Escape is pressed, through a routed command bound when the view is
 * constructed. On load, it passes the view's rendered width and height to GetFirst when the
 * DataContext is a PdfMaterialViewModel.
 */
using System.Windows;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.ViewModel;

namespace TeacherAssistant.CoursewareEditor.ViewModel
{
	/// <summary>
	/// MaterialView.xaml 的交互逻辑
	/// </summary>
	public partial class MaterialView
	{
		/// <summary>
		/// Each instance creates its own command, so one view's gestures and bindings never reach
		/// another view.
		/// </summary>
		private readonly RoutedCommand EscCmd = new RoutedCommand("EscCommand", typeof(MaterialView));

		public MaterialView()
		{
			InitializeComponent();
			BindCommand();
		}

		private void BindCommand()
		{
			EscCmd.InputGestures.Add(new KeyGesture(Key.Escape, ModifierKeys.None));
			var cb = new CommandBinding { Command = EscCmd };
			cb.Executed += cb_Executed;
			cb.CanExecute += cb_CanExecute;
			CommandBindings.Add(cb);
		}

		private void cb_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// CanExecute is always true, so Escape closes the view in any state.
			e.Handled = e.CanExecute = true;
		}

		private void cb_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Close();
			e.Handled = true;
		}

		private void MaterialView_OnLoaded(object sender, RoutedEventArgs e)
		{
			// A null DataContext, or any type other than PdfMaterialViewModel, leaves dataView
			// null, and the call is skipped.
			var dataView = DataContext as PdfMaterialViewModel;
			dataView?.GetFirst(ActualWidth, ActualHeight);
		}
	}
}
