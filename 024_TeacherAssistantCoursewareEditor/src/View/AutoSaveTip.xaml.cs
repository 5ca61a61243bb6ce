/*
 * Asks whether to restore an auto-saved courseware file; the caller shows it as a dialog and then
 * reads DialogResult or IsGiveup.
 */
using System.Windows.Controls;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.View
{
    public partial class AutoSaveTip : Window
    {
        /// <summary>
        /// Stays false if the window closes without either button being clicked.
        /// </summary>
        private bool isGivep=false;
        public bool IsGiveup
        {
            get
            {
                return this.isGivep;
            }
        }

        /// <summary>
        /// Set this before the window loads, because it is put into the prompt text only once, on
        /// Loaded.
        /// </summary>
        public string AutoSaveTime { get; set; }
        public AutoSaveTip()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(AutoSaveTip_Loaded);
        }

        private void AutoSaveTip_Loaded(object sender, RoutedEventArgs e)
        {
            this.TipText.Text = string.Format("是否恢复{0}“自动保存”的课件？", this.AutoSaveTime);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            //恢复
            this.DialogResult = true;
            this.isGivep = false;
            this.Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            //放弃
            this.DialogResult = false;
            // Giving up sets DialogResult false and IsGiveup true.
            this.isGivep = true;
            this.Close();
        }
    }
}
