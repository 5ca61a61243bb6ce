/*
 * Gives an attached TextBlock a tooltip with its full text whenever trimming has shortened it, and
 * removes the tooltip otherwise. Text and size change handlers are added on Loaded and removed on
 * Unloaded. Each load therefore re-evaluates the tooltip and hooks the handlers again. IsEnable,
 * true by default, turns the check on.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace TeacherAssistant.Marking.Windows.Behaviors
{
	public class AutoTrimmedBehavior : Behavior<TextBlock>
	{
		public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register("IsEnable", typeof(bool), typeof(AutoTrimmedBehavior), new UIPropertyMetadata(true));

		public bool IsEnable
		{
			get
			{
				return (bool)this.GetValue(AutoTrimmedBehavior.IsEnableProperty);
			}
			set
			{
				base.SetValue(AutoTrimmedBehavior.IsEnableProperty, value);
			}
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			base.AssociatedObject.Loaded += new RoutedEventHandler(this.AssociatedObject_Loaded);
			base.AssociatedObject.Unloaded += new RoutedEventHandler(this.AssociatedObject_Unloaded);
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			base.AssociatedObject.Loaded -= new RoutedEventHandler(this.AssociatedObject_Loaded);
			base.AssociatedObject.SizeChanged -= new SizeChangedEventHandler(this.AssociatedObject_SizeChanged);
			DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock)).RemoveValueChanged(base.AssociatedObject, new EventHandler(this.OnTextChange));
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			// Turning IsEnable on re-checks at once, but only after the TextBlock has loaded and
			// has trimming set.
			if (base.AssociatedObject != null && e.Property == AutoTrimmedBehavior.IsEnableProperty && (bool)e.NewValue && base.AssociatedObject.TextTrimming != TextTrimming.None && base.AssociatedObject.IsLoaded)
			{
				this.SetToopTip();
			}
		}

		private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
		{
			this.SetToopTip();
			DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock)).AddValueChanged(base.AssociatedObject, new EventHandler(this.OnTextChange));
			base.AssociatedObject.SizeChanged += new SizeChangedEventHandler(this.AssociatedObject_SizeChanged);
		}

		private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
		{
			base.AssociatedObject.SizeChanged -= new SizeChangedEventHandler(this.AssociatedObject_SizeChanged);
			DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock)).RemoveValueChanged(base.AssociatedObject, new EventHandler(this.OnTextChange));
		}

		private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			this.SetToopTip();
		}

		private void OnTextChange(object sender, EventArgs args)
		{
			// Dispatcher.Invoke at Background priority waits until higher-priority work such as
			// layout has run, so the line details reflect the new text.
			base.Dispatcher.Invoke(new Action(delegate()
			{
				this.SetToopTip();
			}), DispatcherPriority.Background, new object[0]);
		}

		private void SetToopTip()
		{
			if (this.IsEnable && base.AssociatedObject.TextTrimming != TextTrimming.None)
			{
				// Calls TextBlock's non-public GetLineDetails through reflection. The first
				// entries stay 0 as inputs, and the fifth slot is an out value written back into
				// the array.
				this._getLineDetailsMethod.Invoke(base.AssociatedObject, this._lineDetailsArgs);
				// A positive fifth value is treated as trimmed text. For example, 3 sets the
				// tooltip to Text, while 0 clears it.
				if ((int)this._lineDetailsArgs[4] > 0)
				{
					base.AssociatedObject.ToolTip = base.AssociatedObject.Text;
				}
				else
				{
					base.AssociatedObject.ToolTip = null;
				}
			}
		}

		/// <summary>
		/// Looked up once per behavior instance; the same argument array is reused on every call.
		/// </summary>
		private MethodInfo _getLineDetailsMethod = typeof(TextBlock).GetMethod("GetLineDetails", BindingFlags.Instance | BindingFlags.NonPublic);

		private object[] _lineDetailsArgs = new object[]
		{
			0,
			0,
			0,
			0,
			0
		};
	}
}
