/*
 * Dialog for choosing table size, defaulting to 3 rows and 4 columns. Confirm copies the two
 * selector values into Rows and Columns and closes with true. If that throws, the error is logged
 * and the window stays open. Cancel and the close button both close with false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.View
{
    public partial class TableSetWindow
    {
        public TableSetWindow()
        {
            InitializeComponent();
            Rows = 3;
            Columns = 4;
        }
        public int Rows
        {
            get; set;
        }
        public int Columns
        {
            get; set;
        }
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rows and Columns change only on confirm, so after a false result the caller
                // still sees the previous values.
                this.Rows = ddlRows.Value;
                this.Columns = ddlColumns.Value;
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private void btnConcel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var temp = OwnedWindows;
            // Lets the window be moved by dragging with the left button.
            DragMove();
        }
    }
}
