/*
 * A sort-column selector: it holds a list of sortable items and the currently selected one, and
 * assigning a new list selects its first entry. A left click on an item's rectangle cycles that
 * item's direction, clears the direction of every other item and makes the clicked item the
 * selection. OrderByItem raises change notification on its direction so bindings refresh.
 */
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls;
using System.Linq;
using System.Collections.Generic;
using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Core;
using System.Windows.Shapes;

namespace TeacherAssistant.Controls
{
    public partial class OrderByControl : TUserControl
    {
        public OrderByControl()
        {
            this.InitializeComponent();
        }

        #region Dp Begin

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(OrderByItem), typeof(OrderByControl));
        public OrderByItem SelectedItem
        {
            get { return GetValue(SelectedItemProperty) as OrderByItem; }
            set { SetValue(SelectedItemProperty, value); }
        }
        /// <summary>
        /// For a non-null collection, the first item becomes SelectedItem, or null if the list is
        /// empty; assigning null leaves SelectedItem as it was.
        /// </summary>
        public static readonly DependencyProperty OrderByItemsProperty =
            DependencyProperty.Register("OrderByItems", typeof(OrderByItemsCollection), typeof(OrderByControl), new PropertyMetadata(new PropertyChangedCallback((sender, ee) =>
            {
                if (ee.NewValue != null)
                {
                    var self = sender as OrderByControl;
                    self.SelectedItem = ((OrderByItemsCollection)ee.NewValue).FirstOrDefault();
                }
            })));
        public OrderByItemsCollection OrderByItems
        {
            get { return GetValue(OrderByItemsProperty) as OrderByItemsCollection; }
            set { SetValue(OrderByItemsProperty, value); }
        }

        #endregion

        /// <summary>
        /// The sender must be a Rectangle whose DataContext is an OrderByItem; any other
        /// DataContext makes the click a no-op.
        /// </summary>
        private void OrderByGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var rect = sender as Rectangle;

            var order = rect.DataContext as OrderByItem;
            if (order == null) return;
            OrderByItems.ForEach(r =>
            {
                // Items are matched by Key, not by reference.
                if (r.Key != order.Key)
                {
                    r.IsDESC = null;
                }
                else
                {
                    // Direction cycles null → true → false → true, so the first click on an
                    // unsorted item always sets true.
                    if (order.IsDESC == null)
                    {
                        order.IsDESC = true;
                    }
                    else
                    {
                        order.IsDESC = !order.IsDESC;
                    }
                    SelectedItem = order;
                }
            });
        }
    }


    public class OrderByItem : NotifyBase, IOrderByItem
    {

        #region Implementation of IOrderByItem

        public string Title { get; set; }
        public string Key { get; set; }
        public string ToolTips { get; set; }

        #endregion

        /// <summary>
        /// Null marks an item that is not the active sort column; the click handler resets every
        /// non-clicked item to null.
        /// </summary>
        private bool? _isDESC = null;
        public bool? IsDESC
        {
            get { return _isDESC; }
            set
            {
                _isDESC = value;
                this.RaisePropertyChanged(r => r.IsDESC);
            }
        }
    }

    public class OrderByItemsCollection : List<OrderByItem>
    {
    }
}
