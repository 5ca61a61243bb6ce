/*
 * Header bar for the book store that exposes two title texts, an error text and two visibility
 * toggles as plain properties over named elements, and reports button clicks through GoToDo.
 * IsBack switches between a left and a right image, and the click handler passes its current value
 * to subscribers.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    /// <summary>
    /// BookStoreHeaderCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class BookStoreHeaderControl : UserControl
    {
        public BookStoreHeaderControl()
        {
            InitializeComponent();
        }

        public string FirstTile
        {
            get { return Title1.Text; }
            set { Title1.Text = value; }
        }

        public string SecondTile
        {
            get { return Title2.Text; }
            set { Title2.Text = value; }
        }

        public bool IsNetError
        {
            get { return NetError.Visibility == Visibility.Visible; }
            // False uses Hidden rather than Collapsed, so the error element keeps its layout space
            // while invisible.
            set { NetError.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }

        public string ErorrMsg
        {
            get { return ErorrInfo.Text; }
            set { ErorrInfo.Text = value; }
        }

        /// <summary>
        /// A set always shows one image and collapses the other; the getter reads only leftImage.
        /// </summary>
        public bool IsBack
        {
            get { return leftImage.Visibility == Visibility.Visible; }
            set
            {
                if (value)
                {
                    leftImage.Visibility = Visibility.Visible;
                    rightImage.Visibility = Visibility.Collapsed;
                }
                else
                {
                    leftImage.Visibility = Visibility.Collapsed;
                    rightImage.Visibility = Visibility.Visible;
                }
            }
        }

        public event GoTo GoToDo;

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            if (GoToDo != null)
            {
                // Subscribers receive true when the left image is showing.
                GoToDo(this.IsBack);
            }
            // Leaving Handled false lets the click keep routing to ancestor elements.
            e.Handled = false;
        }
    }
}
