/*
 * Formula toolbar that keeps its buttons, font list and alignment state in step with the static
 * TextEquation input state and pushes each change to the current formula editor. UI edits write
 * TextEquation and call editor.ChangeFormat or ModifyAlign. Changes raised by TextEquation come
 * back through TextEquation_InputPropertyChanged and are re-raised as this control's own
 * PropertyChanged so bindings refresh. The static setters SetMath, SetChe and SetPhy switch
 * subject flags and the default font, then reset the last constructed toolbar through
 * SetFontDefault.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Text.RegularExpressions;
using TeacherAssistant.CoursewareEditor.FormulaEditor;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.PropertyGridMath
{
    /// <summary>
    /// MathTool.xaml 的交互逻辑
    /// </summary>
    public partial class MathTool : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Font list shown by equationFontCombo, filled once per instance by AddFontFamilies; key
        /// and value hold the same family name.
        /// </summary>
        private Dictionary<String, String> mydic = null;
        /// <summary>
        /// Last constructed instance; the static subject setters reset formatting only on this one.
        /// </summary>
        private static MathTool mathTool;
        public Courseware Course;
        //设置默认字体
        private static string DefaultFont = "Georgia";
        public MathTool()
        {
            // Only the first instance installs the subject dispatcher; later instances keep it.
            // Subject strings other than "math", "che" and "phy" are ignored.
            if (Subject.SetSubject == null)
            {
                Subject.SetSubject = subject =>
                                     {
                                         if (subject == "math")
                                         {
                                             SetMath();
                                         } else if (subject == "che")
                                         {
                                             SetChe();
                                         } else if (subject == "phy")
                                         {
                                             SetPhy();
                                         }
                                     };
            }
            mathTool = this;
            // An empty handler lets PropertyChanged be raised later without a null check.
            PropertyChanged = delegate { };
            // Set before InitializeComponent so the XAML bindings resolve against this control's
            // own properties.
            DataContext = this;
            InitializeComponent();
            TextEquation.InputPropertyChanged += TextEquation_InputPropertyChanged;
            if (mydic == null)
            {
                mydic = AddFontFamilies();
            }
            // The combo selects by Key and shows Value; both are the family name, so SelectedValue
            // can be set directly from TextEquation.FontType.
            this.equationFontCombo.ItemsSource = mydic;
            this.equationFontCombo.SelectedValuePath = "Key";
            this.equationFontCombo.DisplayMemberPath = "Value";
            TextEquation.FontType = DefaultFont;
            equationFontCombo.SelectedValue = TextEquation.FontType;
        }

        public static void SetAlignLeft()
        {
            try
            {
                // Does nothing until a MathTool has been constructed.
                if (mathTool != null)
                    mathTool.SetFontDefault();
            }
            catch (Exception ex)
            {
                Log.Error("同步对齐模式失败", ex);
            }
        }
        //设置数学类型
        public static void SetMath()
        {
            Subject.subject = MathSubject.math;
            TextEquation.IsChe = false;
            TextEquation.IsPhy = false;
            DefaultFont = "Georgia";
            SetAlignLeft();
        }
        //设置化学型
        public static void SetChe()
        {
            Subject.subject = MathSubject.che;
            TextEquation.IsChe = true;
            TextEquation.IsPhy = false;
            DefaultFont = "Times New Roman";
            SetAlignLeft();
        }
        //设置物理类型
        public static void SetPhy()
        {
            Subject.subject = MathSubject.phy;
            TextEquation.IsChe = false;
            TextEquation.IsPhy = true;
            DefaultFont = "Times New Roman";
            SetAlignLeft();
        }
        /// <summary>
        /// Yields null instead of throwing when the current editor cannot be reached.
        /// </summary>
        private EditorControl editor
        {
            get
            {
                try
                {
                    return EditorControlNew.EditorNew.Editor;
                }
                catch { }
                return null;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) { }
        //修改公式字体
        private void EquationFontCombo_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                if (editor != null)
                {
                    if (equationFontCombo.SelectedValue != null)
                    {
                        string mFontType = equationFontCombo.SelectedValue.ToString();
                        // The handler is detached while FontType is written, so the change does
                        // not echo back into the combo that caused it, and is reattached after the
                        // editor is updated.
                        TextEquation.InputPropertyChanged -= TextEquation_InputPropertyChanged;
                        TextEquation.FontType = mFontType;
                        editor.ChangeFormat("font", mFontType, true);
                        TextEquation.InputPropertyChanged += TextEquation_InputPropertyChanged;
                        editor.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("修改字体失败", ex);
            }
        }
        //设置所有UI面板的值
        public Boolean InputBold
        {
            get { return TextEquation.InputBold; }
            set
            {
                try
                {
                    // Same detach-write-reattach pattern as the font change. The editor gets the
                    // new value, and focus returns to the formula so typing continues there.
                    // Exceptions are logged.
                    TextEquation.InputPropertyChanged -= TextEquation_InputPropertyChanged;
                    TextEquation.InputBold = value;
                    editor.ChangeFormat("format", "bold", value);
                    TextEquation.InputPropertyChanged += TextEquation_InputPropertyChanged;
                    editor.Focus();
                }
                catch (Exception ex)
                {
                    Log.Error("修改InputBold失败", ex);
                }
            }
        }
        //设置所有UI面板的值
        public Boolean InputItalic
        {
            get { return TextEquation.InputItalic; }
            set
            {
                try
                {
                    TextEquation.InputPropertyChanged -= TextEquation_InputPropertyChanged;
                    TextEquation.InputItalic = value;
                    editor.ChangeFormat("format", "italic", value);
                    TextEquation.InputPropertyChanged += TextEquation_InputPropertyChanged;
                    editor.Focus();
                }
                catch (Exception ex)
                {
                    Log.Error("修改InputItalic失败", ex);
                }
            }
        }

  //设置所有UI面板的值
        public Boolean InputUnderline
        {
            get { return TextEquation.InputUnderline; }
            set
            {
                try
                {
                    TextEquation.InputPropertyChanged -= TextEquation_InputPropertyChanged;
                    TextEquation.InputUnderline = value;
                    editor.ChangeFormat("format", "underline", value);
                    TextEquation.InputPropertyChanged += TextEquation_InputPropertyChanged;
                    editor.Focus();
                }
                catch (Exception ex)
                {
                    Log.Error("修改InputUnderline失败", ex);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Entry point for TextEquation changes. "EditorMode" is dropped, "FontType" is mirrored
        /// into the combo, and any other name is re-raised unchanged, which works because this
        /// control exposes properties with matching names such as InputBold and AlignLeft.
        /// </summary>
        private void TextEquation_InputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "EditorMode")
                {
                    return;
                }
                if (e.PropertyName == "FontType")
                {
                    string mFontType = TextEquation.FontType.ToString();
                    equationFontCombo.SelectedValue = mFontType;
                }
                else
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(e.PropertyName));
                }
            }
            catch (Exception ex)
            {
                Log.Error("TextEquation_InputPropertyChanged失败", ex);
            }
        }
        //添加系统支持的字体
        public Dictionary<string, string> AddFontFamilies()
        {
            /*
             * 1. 根据正则表达式，将中文字体、英文字体分在两类。
             * 2. 按A-Z的升序进行排序
             * 3. 先添加中文字体，再添加英文字体
             */
            try
            {
                // Matches only when the first character is an ASCII letter.
                string regStr = "^[a-zA-Z]";
                List<string> mList = new List<string>();
                List<String> enlist = new List<string>();
                foreach (var item in Fonts.SystemFontFamilies)
                {
                    LanguageSpecificStringDictionary mDic = item.FamilyNames;
                    if (mDic.ContainsKey(System.Windows.Markup.XmlLanguage.GetLanguage("zh-cn")))
                    {
                        string fontName = null;
                        if (mDic.TryGetValue(System.Windows.Markup.XmlLanguage.GetLanguage("zh-cn"), out fontName))
                        {
                            if (fontName != null)
                            {
                                Regex rp = new Regex(regStr);
                                if (rp.IsMatch(fontName))
                                {
                                    if (item.FamilyNames.TryGetValue(System.Windows.Markup.XmlLanguage.GetLanguage("en-us"), out fontName))
                                    {
                                        fontName = item.FamilyNames[System.Windows.Markup.XmlLanguage.GetLanguage("en-us")];
                                    }
                                    if (fontName != null)
                                    {
                                        enlist.Add(fontName);
                                    }
                                }
                                else
                                {
                                    mList.Add(fontName);
                                }
                            }
                        }
                    }
                    else
                    {
                        string fontName = null;
                        if (item.FamilyNames.TryGetValue(System.Windows.Markup.XmlLanguage.GetLanguage("en-us"), out fontName))
                        {
                            fontName = item.FamilyNames[System.Windows.Markup.XmlLanguage.GetLanguage("en-us")];
                        }
                        if (fontName != null)
                        {
                            enlist.Add(fontName);
                        }
                    }
                }
                // Added before sorting, so it takes its alphabetical place among the English
                // names.
                enlist.Add("STIXGeneral");
                mList.Sort();
                enlist.Sort();
                enlist.ForEach(i => { mList.Add(i); });
                var dic = new Dictionary<string, string>();
                foreach (var mItem in mList)
                {
                    dic[mItem] = mItem;
                }
                return dic;
            }
            catch (Exception ex)
            {
                Log.Error("AddFontFamilies:" + ex.Message);
                return new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// Both insert buttons hand this toolbar's Course to the shared static
        /// InsertEquationExecuted; nothing happens while it is unset.
        /// </summary>
        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            if (InsertEquationExecuted != null)
            {
                InsertEquationExecuted(Course);
            }
        }

        public static Action<Courseware> InsertEquationExecuted;
        //进行插入公式操作
        private void btnInsert_Click(object sender, RoutedEventArgs e)
        {
            if (InsertEquationExecuted != null)
            {
                InsertEquationExecuted(Course);
            }
        }
        #region 跟公式controll绑定，一旦修改，另一个的值也会被修改
        private void AlignLeft_Click(object sender, RoutedEventArgs e)
        {
            SetAlign(1);
        }

        private void AlignCenter_Click(object sender, RoutedEventArgs e)
        {
            SetAlign(2);
        }

        private void AlignRight_Click(object sender, RoutedEventArgs e)
        {
            SetAlign(3);
        }
        //设置对其方式
        private void SetAlign(int align)
        {
            try
            {
                editor.ModifyAlign(align);
                editor.CalculateSize();
                editor.InvalidateVisual();
                TextEquation.action -= AlignChanged;
                TextEquation.selectAlign = align;
                TextEquation.action += AlignChanged;
                AlignChanged();
                editor.Focus();
            }
            catch (Exception ex)
            {
                Log.Error("同步对齐模式失败", ex);
            }
        }
        //设置对其方式
        private void AlignChanged()
        {
            // All three are raised because changing the code flips two of them; for example, going
            // from 1 to 2 makes AlignLeft false and AlignCenter true.
            TextEquation_InputPropertyChanged(this, new PropertyChangedEventArgs("AlignLeft"));
            TextEquation_InputPropertyChanged(this, new PropertyChangedEventArgs("AlignCenter"));
            TextEquation_InputPropertyChanged(this, new PropertyChangedEventArgs("AlignRight"));
        }
        //设置对其方式
        public bool AlignLeft
        {
            get { return (TextEquation.selectAlign == 1); }
        }
        //设置对其方式
        public bool AlignCenter
        {
            get { return (TextEquation.selectAlign == 2); }
        }
        //设置对其方式
        public bool AlignRight
        {
            get { return (TextEquation.selectAlign == 3); }
        }
        #endregion
        private void ZoomOut_click(object sender, RoutedEventArgs e)
        {
            try
            {
                editor.ZoomOut();
                editor.Focus();
                // The current page item is resized to the editor's minimum size after zooming, so
                // the item shrinks along with the formula.
                EditorControlNew.EditorNew.CurrentItem.Width = editor.MinWidth;
                EditorControlNew.EditorNew.CurrentItem.Height = editor.MinHeight;
            }
            catch (Exception ex)
            {
                Log.Error("缩小公式异常", ex);
            }
        }
        //放大公式
        private void ZoomIn_click(object sender, RoutedEventArgs e)
        {
            try
            {
                editor.ZoomIn();
                editor.Focus();
            }
            catch (Exception ex)
            {
                Log.Error("放大公式异常", ex);
            }
        }

        /// <summary>
        /// Resets the input state to left alignment, the subject's default font, and no bold,
        /// italic or underline. Each notification is raised so the bound buttons and the combo
        /// follow. It writes only TextEquation and the UI; the editor's existing content is not
        /// reformatted.
        /// </summary>
        public void SetFontDefault() 
        {
            //align
            TextEquation.selectAlign = 1;
            mathTool.AlignChanged();

            //font
            TextEquation.FontType = DefaultFont;
            mathTool.equationFontCombo.SelectedValue = TextEquation.FontType;
            
            //bold
            TextEquation.InputBold = false;
            TextEquation_InputPropertyChanged(this, new PropertyChangedEventArgs("InputBold"));
            //italic
            TextEquation.InputItalic = false;
            TextEquation_InputPropertyChanged(this, new PropertyChangedEventArgs("InputItalic"));
            //underline
            TextEquation.InputUnderline = false;
            TextEquation_InputPropertyChanged(this, new PropertyChangedEventArgs("InputUnderline"));
        }

        private SolidColorBrush _currentSelectedBrush;
        public SolidColorBrush CurrentSelectedBrush
        {
            get
            {
                // Lazily creates an empty brush so bindings never read null.
                if (_currentSelectedBrush == null)
                    _currentSelectedBrush = new SolidColorBrush();
                return _currentSelectedBrush;
            }
            set
            {
                // The new brush becomes the input colour and is sent to the editor as its string
                // form, then change notification is raised.
                TextEquation.TextBrushCurrent = value;
                _currentSelectedBrush = value;
                editor.ChangeFormat("color", _currentSelectedBrush.ToString(), true);
                PropertyChanged(this, new PropertyChangedEventArgs("CurrentSelectedBrush"));
            }
        }
    }
}
