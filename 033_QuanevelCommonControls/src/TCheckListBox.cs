using System.Windows;
using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// ListBox whose item containers are TCheckListBoxItem.
    /// </summary>
    public class TCheckListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TCheckListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TCheckListBoxItem;
        }
    }

    /// <summary>
    /// Item of a TCheckListBox; IsOddIndex marks the rows a style may stripe.
    /// </summary>
    public class TCheckListBoxItem : ListBoxItem
    {
        public static readonly DependencyProperty IsOddIndexProperty =
            DependencyProperty.Register("IsOddIndex", typeof(bool), typeof(TCheckListBoxItem), new PropertyMetadata(false));

        public bool IsOddIndex
        {
            get { return (bool)GetValue(IsOddIndexProperty); }
            set { SetValue(IsOddIndexProperty, value); }
        }
    }
}
