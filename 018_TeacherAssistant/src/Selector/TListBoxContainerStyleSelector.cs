/*
 * Style selector for check-list box items that gives every container the same style while setting
 * each item's IsOddIndex flag from its position in the owning list.
 */
using System.Windows.Controls;
using System.Windows;
using Quanevel.Common.Controls;
namespace TeacherAssistant.Selector
{
    public class TListBoxContainerStyleSelector : StyleSelector
    {
        private Style containerStyle1;

        public Style ContainerStyle1
        {
            get { return containerStyle1; }
            set { containerStyle1 = value; }
        }
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // With no style set, returns null and leaves IsOddIndex unchanged.
            if (ContainerStyle1 == null)
            {
                return null;
            }
            // Expects a TCheckListBoxItem inside a TCheckListBox, since these as-casts yield null
            // otherwise.
            TCheckListBoxItem checkListItem = container as TCheckListBoxItem;
            TCheckListBox listBox = ItemsControl.ItemsControlFromItemContainer(container) as TCheckListBox;
            int index = listBox.ItemContainerGenerator.IndexFromContainer(container);
            // Indexes count from zero, so rows 0 and 2 get IsOddIndex true and row 1 gets false.
            if (index % 2 == 0)
            {
                checkListItem.IsOddIndex = true;
            }
            else
            {
                checkListItem.IsOddIndex = false;
            }

            return ContainerStyle1;
        }

    }
}
