/*
 * Applies one set of font settings to several teaching-template text boxes at once by fanning each
 * change out over a list of TeachingTemplateFontViewModel items. Property setters store the value
 * in a field and copy it into every item's FontModelValueModel. The colour and alignment setters
 * also apply the value to each item's document through the ForMulti methods. For the weight,
 * italic and underline commands the items ignore the argument and read CanBold, CanItalic and
 * CanUnderLine from their models, so those setters must run before the matching command. Getters
 * return only the stored fields and never read values back from the items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate
{
    /// <summary>
    /// With an empty FontVmList, every setter and command below only updates this object's own
    /// fields.
    /// </summary>
    public class TeachingTemplateMultipleFontViewModel : ObservableObject
    {
        #region Private Properties

        /// <summary>
        /// Holds the target items for every fan-out. InitField creates it empty, and callers
        /// replace it through FontVmList.
        /// </summary>
        private List<TeachingTemplateFontViewModel> _fontVmList;

        /// <summary>
        /// 字体集合
        /// </summary>
        private ObservableCollection<string> _fontFamilyCollection;

        /// <summary>
        /// 文字符号和编号集合
        /// </summary>
        private Dictionary<string, TextMarkerStyle> _listSymbles;

        /// <summary>
        /// 选中的字体
        /// </summary>
        private System.Windows.Media.FontFamily _selectedFontFamily;

        /// <summary>
        /// 字体大小
        /// </summary>
        private int _fontSize;

        /// <summary>
        /// 可加粗
        /// </summary>
        private bool _canBold;

        /// <summary>
        /// 可斜体
        /// </summary>
        private bool _canItalic;

        /// <summary>
        /// 可下划线
        /// </summary>
        private bool _canUnderLine;

        private SolidColorBrush _currentSelectedBrush;

        /// <summary>
        /// 私有变量，标识是否水平方向左对齐，只允许有一个true
        /// </summary>
        private bool _isHorizontalAlignLeft;

        /// <summary>
        /// 私有变量，标识是否水平方向居中对齐，只允许有一个true
        /// </summary>
        private bool _isHorizontalAlignCenter;

        /// <summary>
        /// 私有变量，标识是否水平方向右对齐，只允许有一个true
        /// </summary>
        private bool _isHorizontalAlignRight;

        /// <summary>
        /// 私有变量，标识是否水平方向两端对齐，只允许有一个true
        /// </summary>
        private bool _isHorizontalAlignJustify;

        /// <summary>
        /// 私有变量，标识是否垂直方向下对齐，只允许有一个true
        /// </summary>
        private bool _isVerticalAlignBottom;

        /// <summary>
        /// 私有变量，标识是否垂直方向居中对齐，只允许有一个true
        /// </summary>
        private bool _isVerticalAlignCenter;

        /// <summary>
        /// 私有变量，标识是否垂直方向上对齐，只允许有一个true
        /// </summary>
        private bool _isVerticalAlignTop;

        /// <summary>
        /// Optional control whose integer box is cleared when the size is unset or invalid; it is
        /// null when the parameterless constructor is used.
        /// </summary>
        TeachingTemplateTextFontControl  _textFontCtrl;
        #endregion

        #region Public Properties
        public List<TeachingTemplateFontViewModel> FontVmList
        {
            get { return _fontVmList; }
            set { _fontVmList = value; }
        }
        /// <summary>
        /// 字体的集合，用于下拉框的绑定
        /// </summary>
        public ObservableCollection<string> FontFamilyCollection
        {
            get
            {
                // Loaded lazily: while the collection is empty, each read asks SystemFontsHelper
                // for the font families again.
                if (_fontFamilyCollection.Count == 0)
                {
                    try
                    {
                        _fontFamilyCollection = SystemFontsHelper.AddFontFamilies();
                    }
                    catch (Exception e)
                    {
                        // On failure this read returns null, the field stays empty and the next
                        // read tries again.
                        CoursewareEditor.CommonUtils.Logger.Log.Error("AddFontFamilies:" + e.Message);
                        return null;
                    }
                }
                return _fontFamilyCollection;
            }
        }

        /// <summary>
        /// 文字符号和编号集合，用于下拉框的绑定
        /// </summary>
        public Dictionary<string, TextMarkerStyle> ListSymbles
        {
            get { return _listSymbles; }
            set { _listSymbles = value; }
        }

        /// <summary>
        /// 所选的字体
        /// </summary>
        public System.Windows.Media.FontFamily SelectedFontFamily
        {
            get { return _selectedFontFamily; }
            set
            {
                // Only the item models change here; the text itself is reformatted when
                // FontFamilyCommand runs.
                _selectedFontFamily = value;
                _fontVmList.ForEach(o =>
                    {
                        o.FontModelValueModel.FontFamily = value;
                    });
            }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        public int FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                // Sizes of zero or below are neither stored nor passed on; they only blank the
                // control's text. For example, 0 leaves _fontSize at its previous value and shows
                // an empty box.
                if (value <= 0)
                {
                    if (_textFontCtrl != null)
                    {
                        _textFontCtrl.IntergerUpdown.TxtValue.Text = null;
                    }
                    return;
                }
                _fontSize = value;
                // Writes the size to each model only; FontSizeCommand is what applies it to the
                // documents.
                _fontVmList.ForEach(o =>
                    {
                        o.FontModelValueModel.FontSize = value;
                    });
            }
        }

        /// <summary>
        /// 可加粗
        /// </summary>
        public bool CanBold
        {
            get
            {
                return _canBold;
            }
            set
            {
                // Stores the bold state in each item model; FontWeightCommand later reads it to
                // choose Bold or Normal.
                _canBold = value;
                _fontVmList.ForEach(o =>
                    {
                        o.FontModelValueModel.CanBold = value;
                    });
            }
        }

        /// <summary>
        /// 可斜体
        /// </summary>
        public bool CanItalic
        {
            get
            {
                return _canItalic;
            }
            set
            {
                // Stores the italic state that FontStyleCommand reads in each item.
                _canItalic = value;
                _fontVmList.ForEach(o =>
                    {
                        o.FontModelValueModel.CanItalic = value;
                    });
            }
        }

        /// <summary>
        /// 可下划线
        /// </summary>
        public bool CanUnderLine
        {
            get
            {
                return _canUnderLine;
            }
            set
            {
                // Stores the underline state that FontDecorationCommand reads in each item.
                _canUnderLine = value;
                _fontVmList.ForEach(o =>
                    {
                        o.FontModelValueModel.CanUnderLine = value;
                    });
            }
        }

        /// <summary>
        /// 选中的颜色，用于给当选中的文字赋值颜色
        /// </summary>
        public SolidColorBrush CurrentSelectedBrush
        {
            get
            {
                return _currentSelectedBrush;
            }
            set
            {
                // Unlike the other state setters, this one both records the foreground in each
                // model and recolours each document immediately.
                _currentSelectedBrush = value;
                _fontVmList.ForEach(o =>
                    {
                        o.FontModelValueModel.FontForeground = value;
                        o.SelectTextColorForMulti(value);
                    });
            }
        }

        /// <summary>
        ///  水平方向左对齐对应标志，方便其他三个对齐方式判断
        /// </summary>
        public bool IsHorizontalAlignLeft
        {
            get
            {
                return _isHorizontalAlignLeft;
            }
            set
            {
                // True writes both FontAlign and FontAligns to each model and then aligns its
                // whole document. False only records the flag and changes no item and no other
                // alignment flag.
                _isHorizontalAlignLeft = value;
                _fontVmList.ForEach(o =>
                    {
                        if (value)
                        {
                            o.FontModelValueModel.FontAlign = TextAlignment.Left;
                            o.FontModelValueModel.FontAligns = TextAlignment.Left.ToString();
                            o.SetAlignLeftForMulti(value);
                        }
                    });
            }
        }

        /// <summary>
        /// 水平方向居中对齐对应标志，方便其他三个对齐方式判断
        /// </summary>
        public bool IsHorizontalAlignCenter
        {
            get
            {
                return _isHorizontalAlignCenter;
            }
            set
            {
                // Works the same way as the left flag, with Center.
                _isHorizontalAlignCenter = value;
                _fontVmList.ForEach(o =>
                    {
                        if (value)
                        {
                            o.FontModelValueModel.FontAlign = TextAlignment.Center;
                            o.FontModelValueModel.FontAligns = TextAlignment.Center.ToString();
                            o.SetAlignCenterForMulti(value);
                        }
                    });
            }
        }

        /// <summary>
        /// 水平方向右对齐对应标志，方便其他三个对齐方式判断
        /// </summary>
        public bool IsHorizontalAlignRight
        {
            get
            {
                return _isHorizontalAlignRight;
            }
            set
            {
                // Works the same way as the left flag, with Right.
                _isHorizontalAlignRight = value;
                _fontVmList.ForEach(o =>
                    {
                        if (value)
                        {
                            o.FontModelValueModel.FontAlign = TextAlignment.Right;
                            o.FontModelValueModel.FontAligns = TextAlignment.Right.ToString();
                            o.SetAlignRightForMulti(value);
                        }
                    });
            }
        }

        /// <summary>
        /// 水平方向两端对齐对应标志，方便其他三个对齐方式判断
        /// </summary>
        public bool IsHorizontalAlignJustify
        {
            get
            {
                return _isHorizontalAlignJustify;
            }
            set
            {
                // Works the same way as the left flag, with Justify.
                _isHorizontalAlignJustify = value;
                _fontVmList.ForEach(o =>
                    {
                        if (value)
                        {
                            o.FontModelValueModel.FontAlign = TextAlignment.Justify;
                            o.FontModelValueModel.FontAligns = TextAlignment.Justify.ToString();
                            o.SetAlignJustifyForMulti(value);
                        }
                    });
            }
        }

        /// <summary>
        /// 垂直方向下对齐标志位
        /// </summary>
        public bool IsVerticalAlignBottom
        {
            get
            {
                return _isVerticalAlignBottom;
            }
            set
            {
                // True writes the model's vertical alignment and passes that value on, so the
                // control and the model agree. False only records the flag.
                _isVerticalAlignBottom = value;
                _fontVmList.ForEach(o =>
                    {
                        if (value)
                        {
                            o.FontModelValueModel.TextVerticalAlignment = VerticalAlignment.Bottom;
                            o.SetVerticalAlignForMulti(o.FontModelValueModel.TextVerticalAlignment);
                        }
                    });
            }
        }

        /// <summary>
        /// 垂直方向中对齐标志位
        /// </summary>
        public bool IsVerticalAlignCenter
        {
            get
            {
                return _isVerticalAlignCenter;
            }
            set
            {
                // Works the same way as the bottom flag, with Center.
                _isVerticalAlignCenter = value;
                _fontVmList.ForEach(o =>
                    {
                        if (value)
                        {
                            o.FontModelValueModel.TextVerticalAlignment = VerticalAlignment.Center;
                            o.SetVerticalAlignForMulti(o.FontModelValueModel.TextVerticalAlignment);
                        }
                    });
            }
        }

        /// <summary>
        /// 垂直方向上对齐标志位
        /// </summary>
        public bool IsVerticalAlignTop
        {
            get
            {
                return _isVerticalAlignTop;
            }
            set
            {
                // Works the same way as the bottom flag, with Top.
                _isVerticalAlignTop = value;
                _fontVmList.ForEach(o =>
                    {
                        if (value)
                        {
                            o.FontModelValueModel.TextVerticalAlignment = VerticalAlignment.Top;
                            o.SetVerticalAlignForMulti(o.FontModelValueModel.TextVerticalAlignment);
                        }
                    });
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 绑定字体命令
        /// </summary>
        public ICommand FontFamilyCommand { get; set; }

        /// <summary>
        /// 绑定字体大小命令
        /// </summary>
        public ICommand FontSizeCommand { get; set; }

        /// <summary>
        /// 绑定加粗命令
        /// </summary>
        public ICommand FontWeightCommand { get; set; }

        /// <summary>
        /// 绑定倾斜命令
        /// </summary>
        public ICommand FontStyleCommand { get; set; }

        /// <summary>
        /// 绑定下划线状态变化命令
        /// </summary>
        public ICommand FontDecorationCommand { get; set; }

        /// <summary>
        /// 绑定文字符号和编号命令
        /// </summary>
        public ICommand TextSymbleCommand { get; set; }
        #endregion

        /// <summary>
        /// Chains to the main constructor with a null control, which is why every use of
        /// _textFontCtrl is guarded.
        /// </summary>
        public TeachingTemplateMultipleFontViewModel() :this(null)
        {
         
        }
        public TeachingTemplateMultipleFontViewModel(TeachingTemplateTextFontControl textFontCtrl) 
        {
            // Assigned before InitField runs, because InitField clears the control's text box.
            _textFontCtrl=textFontCtrl;
            InitField();
            InitCommand();
        }

        /// <summary>
        /// 初始化字段，主要供给构造函数调用
        /// </summary>
        private void InitField()
        {
            _fontVmList = new List<TeachingTemplateFontViewModel>();
            _fontFamilyCollection = new ObservableCollection<string>();
            // This default family is stored in the field only; no item receives it until
            // SelectedFontFamily is set.
            _selectedFontFamily = new System.Windows.Media.FontFamily("微软雅黑");
            // A size of 0 means no size is set, and the control text is cleared to match.
            _fontSize = 0;
            if (_textFontCtrl != null)
            {
                _textFontCtrl.IntergerUpdown.TxtValue.Text = null;
            }
            _canBold = false;
            _canItalic = false;
            _canUnderLine = false;
            _isHorizontalAlignLeft = false;
            _isHorizontalAlignRight = false;
            _isHorizontalAlignCenter = false;
            _isHorizontalAlignJustify = false;
            _isVerticalAlignBottom = false;
            _isVerticalAlignCenter = false;
            _isVerticalAlignTop = false;
            InitListSymbles();
        }

        /// <summary>
        /// 初始化命令 主要供给构造函数调用
        /// </summary>
        private void InitCommand()
        {
            this.FontFamilyCommand = new DelegateCommand<object>(FontFamilyCommandExecute);
            this.FontSizeCommand = new DelegateCommand<object>(FontSizeCommandExecute);
            this.FontWeightCommand = new DelegateCommand<object>(FontWeightCommandExecute);
            this.FontStyleCommand = new DelegateCommand<object>(FontStyleCommandExecute);
            this.FontDecorationCommand = new DelegateCommand<object>(FontDecorationCommandExecute);
            this.TextSymbleCommand = new DelegateCommand<object>(TextSymbleCommandExecute);
        }

        /// <summary>
        /// 初始化文字符合和编号，用于绑定
        /// </summary>
        private void InitListSymbles()
        {
            // Title and None both map to TextMarkerStyle.None. Dictionary.Add throws on a repeated
            // key, so the RTBTextSymbleModel names must all differ.
            _listSymbles = new Dictionary<string, TextMarkerStyle>();
            _listSymbles.Add(RTBTextSymbleModel.Title, TextMarkerStyle.None);
            _listSymbles.Add(RTBTextSymbleModel.None, TextMarkerStyle.None);
            _listSymbles.Add(RTBTextSymbleModel.Box, TextMarkerStyle.Box);
            _listSymbles.Add(RTBTextSymbleModel.Square, TextMarkerStyle.Square);
            _listSymbles.Add(RTBTextSymbleModel.Disc, TextMarkerStyle.Disc);
            _listSymbles.Add(RTBTextSymbleModel.Decimal, TextMarkerStyle.Decimal);
            _listSymbles.Add(RTBTextSymbleModel.LowerRoman, TextMarkerStyle.LowerRoman);
            _listSymbles.Add(RTBTextSymbleModel.UpperRoman, TextMarkerStyle.UpperRoman);
            _listSymbles.Add(RTBTextSymbleModel.LowerLatin, TextMarkerStyle.LowerLatin);
            _listSymbles.Add(RTBTextSymbleModel.UpperLatin, TextMarkerStyle.UpperLatin);
        }

        /// <summary>
        /// 执行字体改变命令
        /// </summary>
        /// <param name="obj"></param>
        private void FontFamilyCommandExecute(object obj)
        {
            // Each item applies the family to its whole document; a null obj applies nothing but
            // still refreshes each item.
            _fontVmList.ForEach(o =>
                {
                   
                    o.SetFontFontFamilyForMulti(obj);
                });
        }

        /// <summary>
        /// 执行字体大小改变命令
        /// </summary>
        /// <param name="obj"></param>
        private void FontSizeCommandExecute(object obj)
        {
            // Each item checks and parses obj itself, so a non-integer string throws from within
            // the first item.
            _fontVmList.ForEach(o =>
            {
                o.FontSizeExcuteForMulti(obj);
            });
        }

        /// <summary>
        /// 执行加粗命令
        /// </summary>
        /// <param name="obj"></param>
        private void FontWeightCommandExecute(object obj)
        {
            // obj is passed along, but each item uses its model's CanBold value instead.
            _fontVmList.ForEach(o =>
                {
                    o.SetFontWeightForMulti(obj);
                });
        }

        /// <summary>
        /// 执行字体倾斜命令
        /// </summary>
        /// <param name="obj"></param>
        private void FontStyleCommandExecute(object obj)
        {
            _fontVmList.ForEach(o =>
                {
                    o.SetFontStyleForMulti(obj);
                });
        }

        /// <summary>
        /// 执行字体下划线命令
        /// </summary>
        /// <param name="obj"></param>
        private void FontDecorationCommandExecute(object obj)
        {
            _fontVmList.ForEach(o =>
                {
                    o.SetFontDecorationForMulti(obj);
                });
        }

        /// <summary>
        /// 执行文字符合和编号命令
        /// </summary>
        /// <param name="obj"></param>
        private void TextSymbleCommandExecute(object obj)
        {
            // Every item reads SelectedValue from the same ComboBox, so the selection must stay in
            // place until all items are done.
            _fontVmList.ForEach(o =>
            {
               
                o.SetTextSymbleForMulti(obj);
            });
            System.Windows.Controls.ComboBox comboBox = obj as System.Windows.Controls.ComboBox;
            if (comboBox != null)
            {
                // Returns the combo box to its first entry only after all items have used the
                // chosen value.
                comboBox.SelectedIndex = 0;
            }
        }
    }
}
