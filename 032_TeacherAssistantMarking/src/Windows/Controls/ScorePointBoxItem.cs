/*
 * A list item, neither focusable nor a tab stop, that reports changes in its templated LimiteBox
 * to a callback given at construction. Two private dependency properties serve only as change
 * hooks. OnApplyTemplate binds one of them to the box, and any change of either calls the callback
 * with that box.
 */
using MireRa;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace TeacherAssistant.Marking.Windows.Controls
{
	[TemplatePart(Name = "PART_Boxes", Type = typeof(LimiteBox))]
	internal sealed class ScorePointBoxItem : ListBoxItem
	{
		private static readonly DependencyProperty HasErrorCoreProperty;

		private static readonly DependencyProperty SelectedItemCoreProperty;

		private readonly Action<LimiteBox> setIsValid;

		private LimiteBox limiteBox;

		static ScorePointBoxItem()
		{
			ScorePointBoxItem.HasErrorCoreProperty = DependencyProperty.Register("HasErrorCore", typeof(bool), typeof(ScorePointBoxItem), new PropertyMetadata(BooleanBoxes.FalseBox, new PropertyChangedCallback(ScorePointBoxItem.OnCorePropertyChanged)));
			ScorePointBoxItem.SelectedItemCoreProperty = DependencyProperty.Register("SelectedItemCore", typeof(object), typeof(ScorePointBoxItem), new PropertyMetadata(ScorePointBoxItem.HasErrorCoreProperty, new PropertyChangedCallback(ScorePointBoxItem.OnCorePropertyChanged)));
			Control.IsTabStopProperty.OverrideMetadata(typeof(ScorePointBoxItem), new FrameworkPropertyMetadata(BooleanBoxes.FalseBox));
			UIElement.FocusableProperty.OverrideMetadata(typeof(ScorePointBoxItem), new FrameworkPropertyMetadata(BooleanBoxes.FalseBox));
			// Makes this item look up a default style keyed by its own type.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScorePointBoxItem), new FrameworkPropertyMetadata(typeof(ScorePointBoxItem)));
		}

		public ScorePointBoxItem(Action<LimiteBox> setIsValid)
		{
			this.setIsValid = setIsValid;
		}

		public override void OnApplyTemplate()
		{
			// Without a PART_Boxes LimiteBox in the template no binding is set, so neither hook
			// property changes from the box.
			if ((this.limiteBox = (this.GetTemplateChild("PART_Boxes") as LimiteBox)) != null)
			{
				// An editable box is watched through HasError and a non-editable one through its
				// selected item, so both editing errors and selections reach the callback.
				if (this.limiteBox.IsEditable)
				{
					BindingOperations.SetBinding(this, ScorePointBoxItem.HasErrorCoreProperty, new System.Windows.Data.Binding
					{
						Path = new PropertyPath(LimiteBox.HasErrorProperty),
						Mode = BindingMode.OneWay,
						Source = this.limiteBox
					});
				}
				else
				{
					BindingOperations.SetBinding(this, ScorePointBoxItem.SelectedItemCoreProperty, new System.Windows.Data.Binding
					{
						Path = new PropertyPath(Selector.SelectedItemProperty),
						Mode = BindingMode.OneWay,
						Source = this.limiteBox
					});
				}
			}
			base.OnApplyTemplate();
		}

		private void SetIsValid()
		{
			this.setIsValid(this.limiteBox);
		}

		private static void OnCorePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ScorePointBoxItem)d).SetIsValid();
		}
	}
}
