using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// The list area of a module page: its items, and CustomContent shown over them when a page
    /// puts its own content (e.g. a browser) in place of the list.
    /// </summary>
    public class MainItemsControl : ItemsControl
    {
        public static readonly DependencyProperty CustomContentProperty =
            DependencyProperty.Register("CustomContent", typeof(object), typeof(MainItemsControl), new PropertyMetadata(null));

        static MainItemsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MainItemsControl), new FrameworkPropertyMetadata(typeof(MainItemsControl)));
        }

        /// <summary>
        /// The batch bar of a list page (my exercises): the fold-out bar, the batch switch and the
        /// select-all box, whose clicks are passed on to CheckBoxClickHandler (sender: the box).
        /// Made here so a page can attach to them before the template is applied.
        /// </summary>
        public Expander ExpanderFittle { get; } = new Expander { Header = "批量操作" };

        public RadioButton RdoBatch { get; } = new RadioButton { Content = "批量" };

        public TCheckBox CheckAll { get; } = new TCheckBox { Content = "全选" };

        public event RoutedEventHandler CheckBoxClickHandler;

        /// <summary>
        /// Shows the select-all box checked or not without raising CheckBoxClickHandler (the page's
        /// own selection changed).
        /// </summary>
        public void SetTCheckBoxSelect(bool isChecked)
        {
            CheckAll.IsChecked = isChecked;
        }

        public MainItemsControl()
        {
            CheckAll.Click += (s, e) => { if (CheckBoxClickHandler != null) CheckBoxClickHandler(s, e); };
            ExpanderFittle.Content = new StackPanel { Orientation = Orientation.Horizontal, Children = { RdoBatch, CheckAll } };
        }

        public object CustomContent
        {
            get { return GetValue(CustomContentProperty); }
            set { SetValue(CustomContentProperty, value); }
        }
    }
}
