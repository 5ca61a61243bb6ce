using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 填空题中的一个空: its place in the title text (characters before it) and its answer.
    /// </summary>
    public class Blank
    {
        public int Position { get; set; }

        public string Text { get; set; }
    }

    /// <summary>
    /// 填空题模板
    /// </summary>
    public class FillBlanks : INotifyPropertyChanged
    {
        private FillBlanksDisplayMode _displayMode;
        /// <summary>
        /// 显示模式
        /// </summary>
        public FillBlanksDisplayMode DisplayMode
        {
            get { return _displayMode; }
            set
            {
                if (_displayMode != value)
                {
                    _displayMode = value;
                    NotifyPropertyChanged("DisplayMode");
                }
            }
        }

        private string _title = "";
        /// <summary>
        /// 题目 (plain text, the blanks are placed into it by Blanks)
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        private ObservableCollection<Blank> _blanks = new ObservableCollection<Blank>();
        /// <summary>
        /// 空的位置和答案
        /// </summary>
        public ObservableCollection<Blank> Blanks
        {
            get { return _blanks; }
            set
            {
                if (_blanks != value)
                {
                    _blanks = value;
                    NotifyPropertyChanged("Blanks");
                }
            }
        }

        /// <summary>
        /// 正确答案, one per blank in title order. Rebuilt from Blanks by SetAnswerByBlanks.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public List<string> RightAnswer { get; set; } = new List<string>();

        /// <summary>
        /// 解释
        /// </summary>
        public string Interpretation { get; set; }

        private bool _hasInterpretation;
        public bool HasInterpretation
        {
            get { return _hasInterpretation; }
            set
            {
                if (_hasInterpretation != value)
                {
                    _hasInterpretation = value;
                    NotifyPropertyChanged("HasInterpretation");
                }
            }
        }

        private bool _isEditedMode = true;
        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsEditedMode
        {
            get { return _isEditedMode; }
            set
            {
                if (_isEditedMode != value)
                {
                    _isEditedMode = value;
                    NotifyPropertyChanged("IsEditedMode");
                }
            }
        }

        private FontAttribute _titleAttribute = new FontAttribute();
        public FontAttribute TitleAttribute
        {
            get { return _titleAttribute; }
            set
            {
                if (_titleAttribute != value)
                {
                    _titleAttribute = value;
                    NotifyPropertyChanged("TitleAttribute");
                }
            }
        }

        private FontAttribute _interpretationAttribute = new FontAttribute();
        public FontAttribute InterpretationAttribute
        {
            get { return _interpretationAttribute; }
            set
            {
                if (_interpretationAttribute != value)
                {
                    _interpretationAttribute = value;
                    NotifyPropertyChanged("InterpretationAttribute");
                }
            }
        }

        /// <summary>
        /// Takes the answers from the blanks, ordered by their place in the title.
        /// </summary>
        public void SetAnswerByBlanks()
        {
            RightAnswer = Blanks.OrderBy(b => b.Position).Select(b => b.Text ?? "").ToList();
            NotifyPropertyChanged("RightAnswer");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Picks the application's control template of a fill-in question from its display mode.
    /// </summary>
    public class FillBlanksTemplateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is FillBlanksDisplayMode) || Application.Current == null)
            {
                return null;
            }
            switch ((FillBlanksDisplayMode)value)
            {
                case FillBlanksDisplayMode.TitleWithOnlyText:
                    return Application.Current.Resources["TitleWithOnlyTextFillBlanksTemplate"] as ControlTemplate;
                case FillBlanksDisplayMode.TitleWithMultiMedia:
                    return Application.Current.Resources["TitleWithMultiMediaFillBlanksTemplate"] as ControlTemplate;
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
