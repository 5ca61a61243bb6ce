/*
 * Dialog that asks for the row and column counts to split a cell into, using two IntegerUpDown
 * controls. The confirmed numbers are exposed through rowCount and columnCount, which default to
 * 2.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.Table
{
    public partial class SplitCellWindow : Window
    {
        public int rowCount = 2;
        public int columnCount = 2;

        #region 构造函数和键盘事件
        public SplitCellWindow(int rowSpan, int columnSpan)
        {
            InitializeComponent();

            // A span sum above 2 means more than one row or column is covered, so the spans are
            // prefilled. A 1×1 span keeps the controls' defaults.
            if (rowSpan + columnSpan > 2)
            {
                RowIntCtl.txtValue.Text = rowSpan.ToString();
                ColumnIntCtl.txtValue.Text = columnSpan.ToString();
            }

            PreviewKeyDown += SplitCellWindow_KeyDown;
        }

        void SplitCellWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnConfirm_Click(null, null);
            }
        }
        #endregion

        #region 按钮点击事件
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.RowIntCtl.txtValue.Text) || string.IsNullOrEmpty(this.ColumnIntCtl.txtValue.Text))
            {
                return;
            }

            // Parses each text and clamps it into that control's Minimum..Maximum. Setting
            // DialogResult closes the dialog, while a zero count leaves it open.
            rowCount = Math.Min(Math.Max(this.RowIntCtl.Minimum, Int32.Parse(this.RowIntCtl.txtValue.Text)), this.RowIntCtl.Maximum);
            columnCount = Math.Min(Math.Max(this.ColumnIntCtl.Minimum, Int32.Parse(this.ColumnIntCtl.txtValue.Text)), this.ColumnIntCtl.Maximum);

            //避免直接输入0
            if (rowCount > 0 && columnCount > 0)
            {
                DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion
    }
}
