/*
 * Holds the editable settings of one table in the courseware editor: size, row and column counts,
 * minimum row height and column width, border width, colour and line choice, background, font,
 * alignment and cell merge and split availability. The constructor fills WidthInfos with the
 * border-width choices. Most setters raise PropertyChanged through Notify; some announce only when
 * the value actually changes, and a few not at all. MinRowHeight and MinColumnWidth also refresh
 * the range tip strings that are built from them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Model.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.Model.Table
{
    public class TableDataModel : INotifyPropertyChanged
    {
        bool _isPlay;
        /// <summary>
        /// Builds seven border-width options whose Id is the point value as text (1, 2, 3, 4, 6, 8,
        /// 10) and whose name adds the 磅 unit. They are wrapped in an ObservableCollection for
        /// binding.
        /// </summary>
        public TableDataModel()
        {
            List<WidthModel> widthInfo = new List<WidthModel>();
            widthInfo.Add(new WidthModel() { WidthId = "1", WidthName = "1磅" });
            widthInfo.Add(new WidthModel() { WidthId = "2", WidthName = "2磅" });
            widthInfo.Add(new WidthModel() { WidthId = "3", WidthName = "3磅" });
            widthInfo.Add(new WidthModel() { WidthId = "4", WidthName = "4磅" });
            widthInfo.Add(new WidthModel() { WidthId = "6", WidthName = "6磅" });
            widthInfo.Add(new WidthModel() { WidthId = "8", WidthName = "8磅" });
            widthInfo.Add(new WidthModel() { WidthId = "10", WidthName = "10磅" });
            this.WidthInfos = new ObservableCollection<WidthModel>(widthInfo);
        }

        #region 表格属性
        /// <summary>
        /// 老版本的table只能设置行高和列宽，新版本可以设置具体的高度和宽度
        /// </summary>
        public bool IsOldTable { get; set; }

        /// <summary>
        /// The default of 2 equals the "2" entry in WidthInfos.
        /// </summary>
        double _borderwidth = 2;//表格边框宽度
        /// <summary>
        /// Plain public fields, so writes to them raise no PropertyChanged.
        /// </summary>
        public double totalHeight;//总高度
        public double totalWidth;//总宽度
        /// <summary>
        /// 最小行高
        /// </summary>
        double _minRowHeight = 40;
        /// <summary>
        /// Also announces DgHeightTip because that text is built from _minRowHeight; setting 50
        /// makes the tip "调整范围 50~768".
        /// </summary>
        public double MinRowHeight
        {
            get { return _minRowHeight; }
            set
            {
                _minRowHeight = value;
                Notify("MinRowHeight");
                Notify("DgHeightTip");
            }
        }
        /// <summary>
        /// 最小列宽
        /// </summary>
        double _minColumnWidth = 20;
        /// <summary>
        /// Also announces DgWidthTip; setting 30 makes it "调整范围 30~1024".
        /// </summary>
        public double MinColumnWidth
        {
            get { return _minColumnWidth; }
            set
            {
                _minColumnWidth = value;
                Notify("MinColumnWidth");
                Notify("DgWidthTip");
            }
        }

        private string _dgWidthTip = "调整范围 20~1024";
        private string _dgHeightTip = "调整范围 40~768";

        public string DgWidthTip
        {
            get
            {
                // Only the lower bound follows the minimum; the upper bounds 1024 and 768 are
                // fixed text, and nothing in this class clamps DgWidth or DgHeight to the range.
                return "调整范围 " + _minColumnWidth + "~1024";
            }
        }
        public string DgHeightTip
        {
            get
            {
                return "调整范围 " + _minRowHeight + "~768";
            }
        }

        private AnimationNameModel _AnimationNameModel { get; set; }

        /// <summary>
        /// No notification, so a bound view does not see changes.
        /// </summary>
        public bool IsPlay
        {
            get { return _isPlay; }
            set { _isPlay = value; }
        }

        ObservableCollection<WidthModel> _WidthInfos;
        /// <summary>
        /// 边框宽度信息
        /// </summary>
        public ObservableCollection<WidthModel> WidthInfos
        {
            get { return _WidthInfos; }
            set { _WidthInfos = value; Notify("WidthInfos"); }
        }
        FontModel _fontmodel;
        /// <summary>
        /// 字体属性
        /// </summary>
        public FontModel FontModelValue
        {
            get { return _fontmodel; }
            set { _fontmodel = value; Notify("FontModelValue"); }
        }

        ArrangementModel _ArrangementModel;
        /// <summary>
        /// 表格表格排版
        /// </summary>
        public ArrangementModel ArrangementModelValue
        {
            get { return _ArrangementModel; }
            set { _ArrangementModel = value; Notify("ArrangementModelValue"); }
        }

        AlignmentModel _alignmentModel;
        /// <summary>
        /// 对齐方式
        /// </summary>
        public AlignmentModel AlignmentModel
        {
            // Created on first read when empty, so the getter never returns null, even after null
            // is assigned; that lazy creation raises no notification.
            get { if (_alignmentModel == null) { _alignmentModel = new AlignmentModel(); } return _alignmentModel; }
            set { _alignmentModel = value; Notify("AlignmentModel"); }
        }

        /// <summary>
        /// Starts at -1, and the setter notifies on every assignment, even of the same value.
        /// </summary>
        int _splitOrMergeCell = -1;
        /// <summary>
        /// 拆分单元格
        /// </summary>
        public int SplitOrMergeCell
        {
            get { return _splitOrMergeCell; }
            set { _splitOrMergeCell = value; Notify("SplitOrMergeCell"); }
        }

        /// <summary>
        /// BorderBrushValue and BorderColorValue are separate fields that both start black; setting
        /// one does not change the other.
        /// </summary>
        Brush _borderbrushvalue = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        /// <summary>
        /// 边框画刷
        /// </summary>
        public Brush BorderBrushValue
        {
            get { return _borderbrushvalue; }
            set { _borderbrushvalue = value; Notify("BorderBrushValue"); }
        }


        SolidColorBrush _bordercolorvalue = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        /// <summary>
        /// 边框颜色
        /// </summary>
        public SolidColorBrush BorderColorValue
        {
            get { return _bordercolorvalue; }
            set { _bordercolorvalue = value; Notify("BorderColorValue"); }
        }

        Brush _bgcolor = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        /// <summary>
        /// 背景颜色
        /// </summary>
        public Brush BgColor
        {
            get { return _bgcolor; }
            set { _bgcolor = value; Notify("BgColor"); }
        }

        /// <summary>
        /// LastBorderColor and LastBgColor setters raise no notification.
        /// </summary>
        Brush _lastBorderColor = new SolidColorBrush(Colors.Black);
        public Brush LastBorderColor
        {
            get { return _lastBorderColor; }
            set { _lastBorderColor = value; }
        }

        Brush _lastBgColor = new SolidColorBrush(Colors.White);
        public Brush LastBgColor
        {
            get { return _lastBgColor; }
            set { _lastBgColor = value; }
        }

        #endregion


        /// <summary>
        /// 数据表格高度
        /// </summary>
        public double _dgHeight = 40;

        public double DgHeight
        {
            get { return _dgHeight; }
            // Notifies only on an actual change, compared as exact doubles, so even a tiny
            // floating-point difference counts.
            set { if (value != _dgHeight) { _dgHeight = value; Notify("DgHeight"); } }
        }

        /// <summary>
        /// 数据表格宽度
        /// </summary>
        public double _dgwidth = 100;

        public double DgWidth
        {
            get { return _dgwidth; }
            set { if (value != _dgwidth) { _dgwidth = value; Notify("DgWidth"); } }
        }

        bool _isMergeEnabled;// 单元格合并是否可用
        public bool IsMergeEnabled
        {
            get { return _isMergeEnabled; }
            set
            {
                // Skipping equal values avoids redundant PropertyChanged events during repeated
                // updates.
                if (value != _isMergeEnabled)
                {
                    _isMergeEnabled = value;
                    Notify("IsMergeEnabled");
                }
            }
        }

        bool _isSplitEnabled;// 单元格拆分是否可用
        public bool IsSplitEnabled
        {
            get { return _isSplitEnabled; }
            set
            {
                if (value != _isSplitEnabled)
                {
                    _isSplitEnabled = value;
                    Notify("IsSplitEnabled");
                }
            }
        }

        /// <summary>
        /// 表格边框宽度
        /// </summary>
        public double BorderWidth
        {
            get
            {
                return _borderwidth;
            }
            set
            {
                // Notifies on every assignment, unlike Rows, Columns and LineSelect, which skip
                // equal values.
                _borderwidth = value;
                Notify("BorderWidth");
            }
        }

        int _lineselect;
        /// <summary>
        /// 表格边框线的选中形态
        /// </summary>
        public int LineSelect
        {
            get
            {
                return _lineselect;
            }
            set
            {
                if (value != _lineselect)
                {
                    _lineselect = value;
                    Notify("LineSelect");
                }
            }
        }

        int row;
        /// <summary>
        /// 表格行数
        /// </summary>
        public int Rows
        {
            get
            {
                return row;
            }
            set
            {
                // No range check here, so zero or negative counts are stored as given.
                if (value != row)
                {
                    row = value;
                    Notify("Rows");
                }
            }
        }

        int column;
        /// <summary>
        /// 表格列数
        /// </summary>
        public int Columns
        {
            get
            {
                return column;
            }
            set
            {
                if (value != column)
                {
                    column = value;
                    Notify("Columns");
                }
            }
        }

        /// <summary>
        /// 表格数据
        /// </summary>
        public TableModel TableModel { get; set; }

        DoubleCollection _doubleCollection;
        public DoubleCollection DoubleCollection
        {
            get { return _doubleCollection; }
            // Notifies on every assignment; the collection's own contents can change without any
            // notification from here.
            set { _doubleCollection = value; Notify("DoubleCollection"); }
        }


        #region INotifyPropertyChanged 成员

        /// <summary>
        /// Backing delegate for the event; the add and remove accessors below update it only
        /// through CompareExchange.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Compare-and-retry: the combined delegate is stored only if no other thread
                // changed the field since the snapshot; otherwise the loop repeats with the newer
                // value.
                PropertyChangedEventHandler handle = _propertyChanged, prev;
                do
                {
                    prev = handle;
                    PropertyChangedEventHandler next = (PropertyChangedEventHandler)Delegate.Combine(prev, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, next, prev);
                }
                while (handle != prev);
            }
            remove
            {
                PropertyChangedEventHandler handle = _propertyChanged, prev;
                do
                {
                    prev = handle;
                    PropertyChangedEventHandler next = (PropertyChangedEventHandler)Delegate.Remove(prev, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, next, prev);
                }
                while (handle != prev);
            }
        }
        /// <summary>
        /// Fires only when at least one handler is attached; names are literals that must match the
        /// property names.
        /// </summary>
        void Notify(String property)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        
        #endregion

    }
}
