/*
 * Holds the font settings for one knowledge-tree leaf's text and applies edits back to it.
 * Assigning textBox copies the leaf's family, size, weight, style, decoration and color into the
 * observable properties. Commands push changes back to the leaf: family and size use the command
 * parameter, while bold, italic and underline ignore it and read the bound boolean, which must be
 * updated before the command runs. The color property is the only one whose setter writes to the
 * leaf directly. Each command, and the color write, does nothing while no leaf is assigned.
 */
using System;
using System.Windows;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Collections.ObjectModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate
{
    /// <summary>
    /// 字体控件ViewModel
    /// </summary>
    public class TeachingTemplateFontViewModel2 : ObservableObject
    {
        /// <summary>
        /// 所字体栏目控件
        /// </summary>
        KnowledgeTreeLeafContentViewModel _textBox;
        /// <summary>
        /// 所字体栏目控件
        /// </summary>
        public KnowledgeTreeLeafContentViewModel textBox
        {
            get { return _textBox; }
            set
            {
                // The leaf is stored first, so assigning CurrentSelectedBrush below writes the
                // leaf's own color back to it; the value must not be null, because its members are
                // read directly.
                _textBox = value;
                fontSize = value.LeafTextFontSize;
                SelectedFontFamily = value.LeafTextFontFamily;
                // Any weight other than Normal, such as SemiBold, counts as bold.
                IsBold = value.LeafTextFontWeight == FontWeights.Normal ? false : true;
                IsItalic = value.LeafTextFontStyle == FontStyles.Normal ? false : true;
                // A null or empty decoration collection counts as not underlined, matching the
                // null written by FontDecorationExecute.
                IsUnderLine = (value.LeafTextDecoration == null || value.LeafTextDecoration.Count == 0) ? false : true;
                CurrentSelectedBrush = value.LeafTextColor != null ? value.LeafTextColor : null;
            }
        }
        /// <summary>
        /// 选中字体名
        /// </summary>
        private FontFamily _selectedFontFamily;
        /// <summary>
        /// 选中字体名
        /// </summary>
        public FontFamily SelectedFontFamily
        {
            get
            {
                return _selectedFontFamily;
            }
            set
            {              
                _selectedFontFamily = value;
                Notify("SelectedFontFamily");
            }
        }
        /// <summary>
        /// 选中字体大小
        /// </summary>
        private double _fontSize;
        /// <summary>
        /// 选中字体大小
        /// </summary>
        public double fontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                _fontSize = value;
                Notify("fontSize");
            }
        }
        /// <summary>
        /// 选中字体是否粗体
        /// </summary>
        private bool _isBold;
        /// <summary>
        /// 选中字体是否粗体
        /// </summary>
        public bool IsBold
        {
            get
            {
                return _isBold;
            }
            set
            {
                _isBold = value;
                Notify("IsBold");
            }
        }
        /// <summary>
        /// 选中字体是否斜体
        /// </summary>
        private bool _isItalic;
        /// <summary>
        /// 选中字体是否斜体
        /// </summary>
        public bool IsItalic
        {
            get
            {
                return _isItalic;
            }
            set
            {
                _isItalic = value;
                Notify("IsItalic");
            }
        }
        /// <summary>
        /// 选中字体是否下划线
        /// </summary>
        private bool _isUnderLine;
        /// <summary>
        /// 选中字体是否下划线
        /// </summary>
        public bool IsUnderLine
        {
            get
            {
                return _isUnderLine;
            }
            set
            {
                _isUnderLine = value;
                Notify("IsUnderLine");
            }
        }
        /// <summary>
        /// color
        /// </summary>
        private SolidColorBrush _currentSelectedBrush;
        /// <summary>
        /// color
        /// </summary>
        public SolidColorBrush CurrentSelectedBrush
        {
            get
            {
                // Never returns null: after a null assignment the next read creates a new default
                // brush, while the leaf keeps the null that was written.
                if (_currentSelectedBrush == null)
                {
                    _currentSelectedBrush = new SolidColorBrush();
                }
                return _currentSelectedBrush;
            }
            set
            {
                _currentSelectedBrush = value;
                SelectTextColor(value);
                Notify("CurrentSelectedBrush");
            }
        }
        /// <summary>
        /// Not filled from the leaf when textBox is assigned and not read by any command here.
        /// </summary>
        private TextDecorationCollection _fontDecoration;
        public TextDecorationCollection fontDecoration
        {
            get
            {
                return _fontDecoration;
            }
            set
            {
                _fontDecoration = value;
                Notify("fontDecoration");
            }
        }
        /// <summary>
        /// 字体列表
        /// </summary>
        private ObservableCollection<string> _fontFamilyCollection;
        /// <summary>
        /// 字体列表
        /// </summary>
        public ObservableCollection<string> FontFamilyCollection
        {
            get
            {
                if (_fontFamilyCollection == null)
                {
                    _fontFamilyCollection = new ObservableCollection<string>();
                }
                return _fontFamilyCollection;
            }
            set
            {
                // Unlike the other properties, this setter raises no change notification.
                _fontFamilyCollection = value;
              
            }
        }
        /// <summary>
        /// 字体家族
        /// </summary>
        public DelegateCommand<object> FontFamilyCommand { get; set; }
        /// <summary>
        /// 字体大小
        /// </summary>
        public DelegateCommand<object> FontSizeCommand { get; set; }
        /// <summary>
        /// 字体粗体
        /// </summary>
        public DelegateCommand<object> FontWeightCommand { get; set; }
        /// <summary>
        /// 字体斜体
        /// </summary>
        public DelegateCommand<object> FontStyleCommand { get; set; }
        /// <summary>
        /// 字体下划线
        /// </summary>
        public DelegateCommand<object> FontDecorationCommand { get; set; }
        public TeachingTemplateFontViewModel2()
        {
            FontFamilyCommand = new DelegateCommand<object>(FontFamilyExecute);

            FontSizeCommand = new DelegateCommand<object>(FontSizeExecute);

            FontWeightCommand = new DelegateCommand<object>(FontWeightExecute);

            FontStyleCommand = new DelegateCommand<object>(FontStyleExecute);

            FontDecorationCommand = new DelegateCommand<object>(FontDecorationExecute);

            FontFamilyCollection = AddFontFamilies();
        }

        /// <summary>
        /// add fontfamily
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<string> AddFontFamilies()
        {
            try
            {
                // On failure the error is logged and null is returned; the collection getter then
                // replaces the null with an empty list on its next read.
                return SystemFontsHelper.AddFontFamilies();
            }
            catch(Exception ex)
            {
                CommonUtils.Logger.Log.Error("AddFontFamilies:" + ex.Message);
                return null;
            }
           
        }
        private void SelectTextColor(SolidColorBrush color)
        {
            if (textBox == null)
            {
                return;
            }
            else
            {
                textBox.LeafTextColor =  color;
            }
        }
        private void FontFamilyExecute(object para)
        {
            if (textBox == null)
            {
                return;
            }
            // The parameter is turned into a family name through ToString, so a null parameter
            // throws.
            textBox.LeafTextFontFamily = new FontFamily(para.ToString());
        }
        private void FontSizeExecute(object para)
        {
            if (textBox == null)
            {
                return;
            }
            double size = 0d;
            // Parsing uses the current culture; text that does not parse, such as "abc", leaves
            // the leaf's size unchanged, while "14" sets it to 14.
            if (double.TryParse(para.ToString(), out size))
            {
                textBox.LeafTextFontSize = size;
            }
        }
        private void FontWeightExecute(object para)
        {
            if (textBox == null)
            {
                return;
            }
            // Reads IsBold rather than the parameter, so the checkbox binding must update IsBold
            // before this command runs.
            textBox.LeafTextFontWeight = IsBold ? FontWeights.Bold : FontWeights.Normal;
        }
        private void FontStyleExecute(object para)
        {
            if (textBox == null)
            {
                return;
            }
            textBox.LeafTextFontStyle = IsItalic ? FontStyles.Italic : FontStyles.Normal;
        }
        private void FontDecorationExecute(object para)
        {
            if (textBox == null)
            {
                return;
            }
            // Clearing the underline writes null rather than an empty collection.
            textBox.LeafTextDecoration = IsUnderLine ? TextDecorations.Underline : null;
        }
    }
}
