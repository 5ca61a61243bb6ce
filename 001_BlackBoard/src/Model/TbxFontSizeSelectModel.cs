using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BlackBoard.Model
{
    /// <summary>
    /// 文字批注字号下拉框的数据：可选字号和当前字号，选择变化时通知画板。
    /// </summary>
    public class TbxFontSizeSelectModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 字号改变时调用，参数为新字号
        /// </summary>
        public Action<double> FontSizeChangeAction { get; set; }

        public List<string> FontSizeList { get; } = new List<string> { "12", "14", "16", "18", "20", "24", "28", "32", "36", "48" };

        private string selectedFontSize = "24";
        public string SelectedFontSize
        {
            get { return selectedFontSize; }
            set
            {
                if (selectedFontSize == value || value == null) return;
                selectedFontSize = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedFontSize)));
                FontSizeChangeAction?.Invoke(GetFontSize());
            }
        }

        public double GetFontSize()
        {
            return double.Parse(selectedFontSize, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 选中文本框时同步显示它的字号（只认列表中的字号）。
        /// </summary>
        public void SetFontSizeSelect(string fontSize)
        {
            if (!FontSizeList.Contains(fontSize))
            {
                return;
            }
            SelectedFontSize = fontSize;
        }
    }
}
