using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MireRa.Windows.Controls
{
	/// <summary>
	/// 提供与 <see cref="ListBox"/> 相关的服务。
	/// </summary>
	public static class ListBoxService
	{
		/// <summary>
		/// 标识 IsEnabledMouseDragSelection 附加依赖属性。
		/// </summary>
		public static readonly DependencyProperty IsEnabledMouseDragSelectionProperty = DependencyProperty.RegisterAttached(nameof(GetIsEnabledMouseDragSelection).Substring(3), typeof(bool), typeof(ListBoxService), new PropertyMetadata(true, OnIsEnabledMouseDragSelectionChanged));

		/// <summary>
		/// 标识 IsEnabledSelectAll 附加依赖属性。
		/// </summary>
		public static readonly DependencyProperty IsEnabledSelectAllProperty = DependencyProperty.RegisterAttached(nameof(GetIsEnabledSelectAll).Substring(3), typeof(bool), typeof(ListBoxService), new PropertyMetadata(false, OnIsEnabledSelectAllChanged));

		/// <summary>
		/// 标识 IsSelectedAll 附加依赖属性。
		/// </summary>
		public static readonly DependencyProperty IsSelectedAllProperty = DependencyProperty.RegisterAttached(nameof(GetIsSelectedAll).Substring(3), typeof(bool), typeof(ListBoxService), new PropertyMetadata(false, OnIsSelectedAllChanged));

		// 标识 CanUnselectAll 附加依赖属性。
		private static readonly DependencyProperty CanUnselectAllProperty = DependencyProperty.RegisterAttached(nameof(GetCanUnselectAll).Substring(3), typeof(bool), typeof(ListBoxService), new PropertyMetadata(false));

		/// <summary>
		/// 获取一个值，该值指示用户是否能够在 <see cref="ListBox"/> 列表中拖动鼠标以选择其中的项。
		/// </summary>
		/// <param name="obj">要读取值的依赖关系对象。</param>
		/// <returns>
		/// <see langword="true"/>，允许用户在 <see cref="ListBox"/> 中拖动鼠标选择其中的项；若要禁止，则为 <see langword="false"/>。
		/// </returns>
		public static bool GetIsEnabledMouseDragSelection(this ListBox obj) => (bool)obj.GetValue(IsEnabledMouseDragSelectionProperty);

		/// <summary>
		/// 设置一个值，该值指示用户是否能够在 <see cref="ListBox"/> 列表中拖动鼠标以选择其中的项。
		/// </summary>
		/// <param name="obj">要设置值的依赖关系对象。</param>
		/// <param name="value"><see langword="true"/>，允许用户在 <see cref="ListBox"/> 中拖动鼠标选择其中的项；若要禁止，则为 <see langword="false"/>。</param>
		public static void SetIsEnabledMouseDragSelection(this ListBox obj, bool value) => obj.SetValue(IsEnabledMouseDragSelectionProperty, value);

		/// <summary>
		/// 获取一个值，该值指示是否启用全选和全不选列表中的项的功能。
		/// </summary>
		/// <param name="obj">要读取值的依赖关系对象。</param>
		/// <returns>
		/// <see langword="true"/>，启用全选和全不选列表中的项，否则为 <see langword="false"/>。
		/// </returns>
		public static bool GetIsEnabledSelectAll(this ListBox obj) => (bool)obj.GetValue(IsEnabledSelectAllProperty);

		/// <summary>
		/// 设置一个值，该值指示是否启用全选和全不选列表中的项的功能。
		/// </summary>
		/// <param name="obj">要设置值的依赖关系对象。</param>
		/// <param name="value"><see langword="true"/>，启用全选和全不选列表中的项；若要禁止，则为 <see langword="false"/>。</param>
		public static void SetIsEnabledSelectAll(this ListBox obj, bool value) => obj.SetValue(IsEnabledSelectAllProperty, value);

		/// <summary>
		/// 获取一个值，该值指示列表中的项是否全部选取。
		/// </summary>
		/// <param name="obj">要读取值的依赖关系对象。</param>
		/// <returns>
		/// <see langword="true"/>，列表中的项全部选取；否则为 <see langword="false"/>，列表中的项未全部选取。
		/// </returns>
		public static bool GetIsSelectedAll(this ListBox obj) => (bool)obj.GetValue(IsSelectedAllProperty);

		/// <summary>
		/// 设置一个值，该值指示列表中的项是否全部选取。
		/// </summary>
		/// <param name="obj">要设置值的依赖关系对象。</param>
		/// <param name="value"><see langword="true"/>，列表中的项全部选取；若要列表中的项未全部选取，则为 <see langword="false"/>。</param>
		public static void SetIsSelectedAll(this ListBox obj, bool value) => obj.SetValue(IsSelectedAllProperty, value);

		/// <summary>
		/// 获取一个值，该值指示是否可以取消全选。
		/// </summary>
		/// <param name="obj">要读取值的依赖关系对象。</param>
		/// <returns>
		/// <see langword="true"/>，可以取消全选；否则为 <see langword="false"/>，不可以取消全选。
		/// </returns>
		private static bool GetCanUnselectAll(this ListBox obj) => (bool)obj.GetValue(CanUnselectAllProperty);

		/// <summary>
		/// 设置一个值，该值指示是否可以取消全选。
		/// </summary>
		/// <param name="obj">要设置值的依赖关系对象。</param>
		/// <param name="value"><see langword="true"/>，可以取消全选；若要不可以取消全选，则为 <see langword="false"/>。</param>
		private static void SetCanUnselectAll(this ListBox obj, bool value) => obj.SetValue(CanUnselectAllProperty, value);

		// <see cref="IsEnabledMouseDragSelectionProperty"/>的更改处理程序。
		// 禁用时注册 <see cref="ListBoxService.ListBox_MouseMove"/> 事件处理程序以释放鼠标捕获，启用时注销。
		// <param name="d">更改可用范围的依赖属性。</param>
		// <param name="e">事件数据。</param>
		private static void OnIsEnabledMouseDragSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Change callbacks fire only when the value actually changes, so handlers here and
			// below are never added twice. With the default of true, nothing is attached until the
			// property is set to false.
			if (d is ListBox listBox)
			{
				// 判断是否允许使用鼠标在 <see cref="ListBox"/> 中选择项。
				if ((bool)e.NewValue)
					// 注销处理鼠标左键按下后获取鼠标捕获的问题。
					listBox.MouseMove -= ListBox_MouseMove;
				else
					// 注册处理鼠标左键按下后获取鼠标捕获的问题。
					listBox.MouseMove += ListBox_MouseMove;
			}
		}

		// <see cref="IsEnabledSelectAllProperty"/>的更改处理程序。
		// <param name="d">更改可用范围的依赖属性。</param>
		// <param name="e">事件数据。</param>
		private static void OnIsEnabledSelectAllChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is ListBox listBox)
			{
				// 判断依赖属性是否发生更改以选择合适的事件挂钩。
				if ((bool)e.NewValue)
					listBox.SelectionChanged += ListBox_SelectionChanged;
				else
				{
					// CanUnselectAll is cleared before IsSelectedAll so that
					// OnIsSelectedAllChanged skips UnselectAll and the current selection is kept.
					listBox.SelectionChanged -= ListBox_SelectionChanged;
					// 禁用后重置全选状态。
					listBox.SetCanUnselectAll(false);
					listBox.SetIsSelectedAll(false);
				}
			}
		}

		// <see cref="IsSelectedAllProperty"/>的更改处理程序。
		// <param name="d">更改可用范围的依赖属性。</param>
		// <param name="e">事件数据。</param>
		private static void OnIsSelectedAllChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is ListBox listBox)
			{
				// CanUnselectAll separates a user's deselection from an explicit clear. With 5
				// items selected, deselecting one sets CanUnselectAll false in
				// ListBox_SelectionChanged first, so the following false leaves the other 4
				// selected.
				bool canUnselectAll = listBox.GetCanUnselectAll();
				if ((bool)e.NewValue)
				{
					if (!canUnselectAll) // 不影响已经选取的项。
					{
						// SelectAll throws NotSupportedException when SelectionMode is Single. It
						// adds many items in one SelectionChanged, so CanUnselectAll is set here
						// afterwards.
						listBox.SelectAll();
						listBox.SetCanUnselectAll(true);
					}
				}
				else if (canUnselectAll) // 不影响未选择的项。
				{
					// 取消全选。
					listBox.UnselectAll();
					listBox.SetCanUnselectAll(false);
				}
			}
		}

		// <see cref="ListBox.SelectionChanged"/>附加属性的事件处理程序。
		private static void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An empty list counts as fully selected, since 0 equals 0. Only a single added item
			// sets CanUnselectAll; any removal that leaves the list not fully selected clears it.
			if (sender is ListBox listBox)
			{
				// 判断列表中的项是否已经全部选取。
				bool isChecked = listBox.SelectedItems.Count == listBox.Items.Count;
				// 列表中的项已经全部被选取时此条件仅在选取最后一项时为成立条件。
				if (isChecked && e.AddedItems.Count == 1)
					listBox.SetCanUnselectAll(true);
				// 列表中的项未全部被选取时此条件仅在取消选择该项时为成立条件。
				else if (!isChecked && e.RemovedItems.Count > 0)
					listBox.SetCanUnselectAll(false);
				// SetCurrentValue keeps a binding on IsSelectedAll. The change re-enters
				// OnIsSelectedAllChanged, where CanUnselectAll decides whether the list is
				// altered.
				listBox.SetCurrentValue(IsSelectedAllProperty, isChecked);
			}
		}

		// <see cref="UIElement.MouseMove"/>附加属性的事件处理程序，仅用于取消列表的鼠标捕获。
		private static void ListBox_MouseMove(object sender, MouseEventArgs e)
		{
			// Releases capture taken on mouse down, so dragging cannot extend the selection.
			if (Mouse.Captured == sender)
				Mouse.Capture(null, CaptureMode.None);
		}
	}
}
