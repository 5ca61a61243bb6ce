/*
 * Holds the data and rules of a sort question: options whose Index records the correct order, the
 * learner's chosen sequence, and the flags the view binds to. While editing, DefaultNum sets the
 * option count and SetOptions renumbers Id and Index. For play or preview, Backup saves the
 * options and ConfusionOptions replaces them with shuffled clones that keep their Index; Restore
 * later brings back clones in saved order. Each change to SelectOptions is copied into the
 * numbered slots of SelectOptionsTemp. Comment grades the chosen order against Index, and
 * ChangePage splits options into pages of six.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using PageManager = TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    public class SortQuestionModel : ImageContentViewModel
    {
        #region 变量属性

        /// <summary>
        /// Defaults to TextImage. The parameterless view model constructor changes it to Text.
        /// </summary>
        private TeachingTemplateEnum.TemplateType _displayMode = TeachingTemplateEnum.TemplateType.TextImage;

        public virtual TeachingTemplateEnum.TemplateType DisplayMode
        {
            get
            {
                return _displayMode;
            }
            set
            {
                if (this._displayMode != value)
                {
                    this._displayMode = value;

                    this.Notify("DisplayMode");
                }
            }
        }

        /// <summary>
        /// Not written to XML, so a loaded model starts with the field default of true.
        /// </summary>
        private bool _isEditedMode = true;
        /// <summary>
        /// 是否编辑模式
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsEditedMode
        {
            get
            {
                return _isEditedMode;
            }
            set
            {
                if (this._isEditedMode != value)
                {
                    this._isEditedMode = value;

                    this.Notify("IsEditedMode");
                }
            }
        }

        private bool _isPlayMode;
        /// <summary>
        /// 是否播放模式
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsPlayMode
        {
            get
            {
                return _isPlayMode;
            }
            set
            {
                if (this._isPlayMode != value)
                {
                    this._isPlayMode = value;

                    this.Notify("IsPlayMode");
                }
            }
        }

        private bool _hasInterpretation;
        /// <summary>
        /// 是否解析
        /// </summary>
        public bool HasInterpretation
        {
            get
            {
                return _hasInterpretation;
            }
            set
            {
                if (this._hasInterpretation != value)
                {
                    this._hasInterpretation = value;

                    this.Notify("HasInterpretation");
                }
            }
        }

        private string _media = "";
        /// <summary>
        /// 多媒体
        /// </summary>
        public string Media
        {
            get
            {
                return _media;
            }
            set
            {
                if (this._media != value)
                {
                    this._media = value;

                    this.Notify("Media");
                }
            }
        }

        /// <summary>
        /// Not written to XML. Assigning a different value resizes Options through SetOptions;
        /// assigning the same value does nothing.
        /// </summary>
        private int _defaultNum;

        [IgnoreDataMember]
        [XmlIgnore]
        public int DefaultNum
        {
            get
            {
                return _defaultNum;
            }
            set
            {
                if (this._defaultNum != value)
                {
                    this._defaultNum = value;

                    SetOptions(this._defaultNum);

                    this.Notify("DefaultNum");
                }
            }
        }

        /// <summary>
        /// Backup fills it with the edited items themselves, not copies. ConfusionOptions and
        /// Restore build fresh clones from it, so the edited items are never placed back into
        /// Options.
        /// </summary>
        public ObservableCollection<SortQuestionItem> OptionsBackup = new ObservableCollection<SortQuestionItem>();

        private ObservableCollection<SortQuestionItem> _options = new ObservableCollection<SortQuestionItem>();

        public ObservableCollection<SortQuestionItem> Options
        {
            get
            {
                return _options;
            }
            set
            {
                if (this._options != value)
                {
                    this._options = value;

                    this.Notify("Options");
                }
            }
        }

        private ObservableCollection<SortQuestionItem> _selectOptions = new ObservableCollection<SortQuestionItem>();
        /// <summary>
        /// 已选选项
        /// </summary>
        public ObservableCollection<SortQuestionItem> SelectOptions
        {
            get
            {
                return _selectOptions;
            }
            set
            {
                if (this._selectOptions != value)
                {
                    this._selectOptions = value;

                    this.Notify("SelectOptions");
                }
            }
        }

        /// <summary>
        /// One slot per option with a 1-based Index, rebuilt by ConfusionOptions. The
        /// collection-changed handler below puts the chosen items into these slots.
        /// </summary>
        private ObservableCollection<SortQuestionItemTemp> _selectOptionsTemp = new ObservableCollection<SortQuestionItemTemp>();
        /// <summary>
        /// 可选选项
        /// </summary>
        public ObservableCollection<SortQuestionItemTemp> SelectOptionsTemp
        {
            get
            {
                return _selectOptionsTemp;
            }
            set
            {
                if (this._selectOptionsTemp != value)
                {
                    this._selectOptionsTemp = value;

                    this.Notify("SelectOptionsTemp");
                }
            }
        }

        private bool _canDelete;
        [XmlIgnore]
        [IgnoreDataMember]
        public bool CanDelete
        {
            get
            {
                return _canDelete;
            }
            set
            {
                if (this._canDelete != value)
                {
                    this._canDelete = value;

                    this.Notify("CanDelete");
                }
            }
        }

        /// <summary>
        /// This setter notifies on every assignment, even of an unchanged value. It is excluded by
        /// XmlIgnore, which matters here because saving uses XmlSerializer.
        /// </summary>
        private bool _showAnswer;
        [XmlIgnore]
        public bool ShowAnswer
        {
            get
            {
                return _showAnswer;
            }
            set
            {
                _showAnswer = value;

                this.Notify("ShowAnswer");
            }
        }

        private bool _isRight;
        [XmlElement]
        public bool IsRight
        {
            get
            {
                return _isRight;
            }
            set
            {
                _isRight = value;
                this.Notify("IsRight");
            }
        }

        private bool _isWorking;
        [XmlElement]
        public bool IsWorking
        {
            get
            {
                return _isWorking;
            }
            set
            {
                _isWorking = value;

                this.Notify("IsWorking");
            }
        }

        private bool _canSubNum;
        [XmlIgnore]
        public bool CanSubNum
        {
            get
            {
                return _canSubNum;
            }
            set
            {
                _canSubNum = value;

                this.Notify("CanSubNum");
            }
        }

        private bool _canAddNum;
        [XmlIgnore]
        public bool CanAddNum
        {
            get
            {
                return _canAddNum;
            }
            set
            {
                _canAddNum = value;

                this.Notify("CanAddNum");
            }
        }

        private bool _multiPage = true;
        [XmlIgnore]
        public bool MultiPage
        {
            get
            {
                return _multiPage;
            }
            set
            {
                _multiPage = value;

                this.Notify("MultiPage");
            }
        }

        private bool _isfirstPage = true;
        [XmlIgnore]
        public bool IsfirstPage
        {
            get
            {
                return _isfirstPage;
            }
            set
            {
                _isfirstPage = value;

                this.Notify("IsfirstPage");
            }
        }

        #endregion

        public SortQuestionModel()
        {
            // The handler is attached only to the collection created by the field initializer, not
            // to one later assigned through the SelectOptions setter.
            this.SelectOptions.CollectionChanged += SelectOptions_CollectionChanged;
        }

        /// <summary>
        /// Fills slot i with the i-th chosen item and empties the slots beyond the current choices.
        /// CanDelete follows whether anything is chosen.
        /// </summary>
        private void SelectOptions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.CanDelete = this.SelectOptions.Count > 0;

            for (int i = 0; i < this.SelectOptionsTemp.Count; i++)
            {
                if (i < this.SelectOptions.Count)
                {
                    this.SelectOptionsTemp[i].Item = this.SelectOptions[i];

                    // True for every filled slot except the one holding the latest choice. With 5
                    // slots and 2 choices: slot 0 true, slot 1 false, slots 2 to 4 empty and
                    // false.
                    this.SelectOptionsTemp[i].IsLastSelect = i < this.SelectOptions.Count - 1;
                }
                else
                {
                    this.SelectOptionsTemp[i].Item = null;

                    this.SelectOptionsTemp[i].IsLastSelect = false;
                }
            }
        }

        public void CheckHasInterpretation()
        {
            this.HasInterpretation = !RichTextBoxIsEmpty();
        }

        /// <summary>
        /// Brings Options to num items, numbers them, updates the add and remove limits, then
        /// recomputes paging.
        /// </summary>
        private void SetOptions(int num)
        {
            int oldCount = this._options.Count;

            if (num > oldCount)
            {
                for (int i = 0; i < num - oldCount; i++)
                {
                    // New options share the model's Course, GotFocusCommand and CurDesItem.
                    SortQuestionItem option = new SortQuestionItem()
                    {
                        Course = Course,
                        GotFocusCommand = this.GotFocusCommand,
                        CurDesItem = this.CurDesItem
                    };

                    this._options.Add(option);
                }
            }
            else if (num < oldCount)
            {
                for (int i = 0; i < oldCount - num; i++)
                {
                    // Removes from the end. With oldCount 5 and num 3, indices 4 and then 3 are
                    // removed.
                    this._options.RemoveAt(oldCount - i - 1);
                }
            }
            else
            {
                // When the count is unchanged, only Course is handed down to the existing options
                // again.
                for (int i = 0; i < num; i++)
                {
                    _options[i].Course = Course;
                }
            }

            for (int i = 0; i < num; i++)
            {
                // Id is the 1-based label and Index the 0-based correct position. For 3 options
                // that gives "1","2","3" and 0,1,2.
                this._options[i].Id = (i + 1).ToString();

                _options[i].Index = i;
            }

            // The bounds 2 and 40 only enable or disable the count buttons; SetOptions itself
            // accepts any num.
            this.CanAddNum = num < 40;

            this.CanSubNum = num > 2;

            ChangePage();
        }

        public void Backup()
        {
            this.OptionsBackup.Clear();

            foreach (var item in this.Options)
            {
                this.OptionsBackup.Add(item);
            }
        }

        /// <summary>
        /// Rebuilds Options as a random permutation of clones of OptionsBackup, creates the answer
        /// slots, clears earlier choices and starts a new attempt.
        /// </summary>
        public void ConfusionOptions()
        {
            Options.Clear();

            Random r = new Random();

            int index;

            SortQuestionItem newItem;

            foreach (var item in OptionsBackup)
            {
                // Each clone goes to a random position from 0 to the current count. Backup items
                // A, B, C could be placed as A, then B before A, then C between them, giving B, C,
                // A.
                index = r.Next(Options.Count + 1);

                newItem = item.Clone();

                Options.Insert(index, newItem);
            }

            this.SelectOptionsTemp.Clear();

            for (int i = 0; i < Options.Count; i++)
            {
                // Id is renumbered by position on screen, but each clone keeps the Index it was
                // copied with, so grading still uses the authored order.
                Options[i].Id = (i + 1).ToString();

                SortQuestionItemTemp cu = new SortQuestionItemTemp()
                {
                    Index = i + 1,
                    IsLast = (i == Options.Count - 1)
                };

                SelectOptionsTemp.Add(cu);
            }

            // Also sets ShowAnswer false, which lets SelectCommand run again.
            ClearSelectOptions();

            IsWorking = true;

            ChangePage();
        }

        /// <summary>
        /// Puts clones of the backup back in their saved order with Ids 1, 2, 3 and so on, clears
        /// choices and ends the attempt.
        /// </summary>
        public void Restore()
        {
            Options.Clear();

            SortQuestionItem newItem;

            foreach (var item in OptionsBackup)
            {
                newItem = item.Clone();

                newItem.Id = (Options.Count + 1).ToString();

                Options.Add(newItem);
            }


            ClearSelectOptions();

            IsWorking = false;

            ChangePage();
        }

        public void ClearSelectOptions()
        {
            this.ShowAnswer = false;

            this.SelectOptions.Clear();
        }

        public bool SetCanSelect(SortQuestionItem item)
        {
            // Assigns and returns CanSelect: false while the item is in SelectOptions, true
            // otherwise.
            return item.CanSelect = !SelectOptions.Contains(item);
        }

        public void Comment()
        {
            // The answer counts as right only when every option was chosen and the k-th choice has
            // Index k. Choosing the options with Index 0, 1, 2 in that order is right; choosing
            // only two of three options is wrong.
            bool isRight = false;

            if (this.Options.Count == this.SelectOptions.Count)
            {
                isRight = true;

                for (int i = 0; i < this.SelectOptions.Count; i++)
                {
                    if (this.SelectOptions[i].Index != i)
                    {
                        isRight = false;

                        break;
                    }
                }
            }

            this.ShowAnswer = true;

            this.IsRight = isRight;

            this.IsWorking = false;
        }

        public void GetAnswer()
        {
            // Shows the correct order by refilling SelectOptions with Options sorted by Index.
            // ShowAnswer is set false here, not true.
            this.ShowAnswer = false;

            this.SelectOptions.Clear();

            var items = this.Options.OrderBy(a => a.Index);

            foreach (var item in items)
            {
                this.SelectOptions.Add(item);
            }

            IsWorking = false;
        }

        public event Action<DesignerItem, PageManager.Courseware> SelectMultRichBoxEvent;

        public void SelectMultRichBox()
        {
            // Raised only in edit mode and only when a handler is attached; otherwise nothing
            // happens.
            if (this.IsEditedMode && SelectMultRichBoxEvent != null)
            {
                this.SelectMultRichBoxEvent(this.CurDesItem, this.Course);
            }
        }

        internal void ChangePage()
        {
            // Options 0 to 5 make up the first page and the rest the second. With 8 options and
            // IsfirstPage false, only options 6 and 7 are marked current.
            int pageNum = 6;

            // With six options or fewer, the first page is forced so that every option is shown.
            if (this._options.Count <= pageNum)
            {
                this.IsfirstPage = true;
            }

            this.MultiPage = this._options.Count > pageNum;

            for (int i = 0; i < this._options.Count; i++)
            {
                if (i < pageNum)
                {
                    this._options[i].IsCurrentPage = this.IsfirstPage;
                }
                else
                {
                    this._options[i].IsCurrentPage = !this.IsfirstPage;
                }
            }
        }

        protected override void InitField()
        {
            // Sets 30-point content and title styles with the named font family, then runs the
            // base initialization.
            this.ContentTextStyle = new TextStyleModel()
            {
                TextVerticalAlignment = VerticalAlignment.Top,
                FontAlign = TextAlignment.Left,
                FontSize = 30,
                FontFamily = new FontFamily("微软雅黑")
            };

            this.TitleTextStyle = new TextStyleModel()
            {
                TextVerticalAlignment = VerticalAlignment.Center,
                FontAlign = TextAlignment.Left,
                FontFamily = new FontFamily("微软雅黑"),
                FontSize = 30
            };

            base.InitField();
        }

        /// <summary>
        /// Empties each of the four collections and then sets it to null.
        /// </summary>
        public void Clear()
        {
            this.OptionsBackup.Clear();
            this.OptionsBackup = null;
            this.Options.Clear();
            this.Options = null;
            this.SelectOptions.Clear();
            this.SelectOptions = null;
            this.SelectOptionsTemp.Clear();
            this.SelectOptionsTemp = null;
        }
    }

    /// <summary>
    /// 选项类
    /// </summary>
    public class SortQuestionItem : ImageContentViewModel
    {
        /// <summary>
        /// Holds the displayed label. IdWithPoint reads and writes the same field.
        /// </summary>
        private string _id;

        [XmlElement]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// The getter adds a trailing dot; the setter stores its value as Id without that trailing dot.
        /// </summary>
        [XmlElement]
        public string IdWithPoint
        {
            get
            {
                return _id + ".";
            }
            set
            {
                _id = value != null && value.EndsWith(".") ? value.Substring(0, value.Length - 1) : value;
            }
        }

        /// <summary>
        /// The correct 0-based position, set by SetOptions, kept by Clone and compared by Comment.
        /// </summary>
        private int _index;

        [XmlElement]
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        /// <summary>
        /// Kept false by SetCanSelect while the item is among the chosen options.
        /// </summary>
        private bool _canSelect = true;

        [XmlIgnore, IgnoreDataMember]
        public bool CanSelect
        {
            get
            {
                return _canSelect;
            }
            set
            {
                if (this._canSelect != value)
                {
                    this._canSelect = value;
                    this.Notify("CanSelect");
                }
            }
        }

        /// <summary>
        /// Set by ChangePage to mark whether the item belongs to the page being shown.
        /// </summary>
        private bool _isCurrentPage = true;
        [XmlIgnore]
        public bool IsCurrentPage
        {
            get
            {
                return _isCurrentPage;
            }
            set
            {
                _isCurrentPage = value;

                this.Notify("IsCurrentPage");
            }
        }

        public SortQuestionItem Clone()
        {
            // MemberwiseClone makes a shallow copy, so reference-type fields are shared with the
            // original. TitleDocumentString is then assigned again through its property on the
            // clone.
            SortQuestionItem clone = this.MemberwiseClone() as SortQuestionItem;

            clone.TitleDocumentString = this.TitleDocumentString;

            return clone;
        }

        protected override void InitField()
        {
            // Option titles use the same font family as the model but at 20 points.
            this.TitleTextStyle = new TextStyleModel()
            {
                TextVerticalAlignment = VerticalAlignment.Center,
                FontAlign = TextAlignment.Left,
                FontFamily = new FontFamily("微软雅黑"),
                FontSize = 20
            };

            base.InitField();
        }
    }

    /// <summary>
    /// One numbered answer slot in the sequence being built, holding the choice made for that
    /// position.
    /// </summary>
    public class SortQuestionItemTemp : ObservableObject
    {
        /// <summary>
        /// Set by ConfusionOptions for the final slot only.
        /// </summary>
        private bool _isLast;
        [XmlIgnore, IgnoreDataMember]
        public bool IsLast
        {
            get
            {
                return _isLast;
            }
            set
            {
                if (this._isLast != value)
                {
                    this._isLast = value;
                    this.Notify("IsLast");
                }
            }
        }

        private bool _isLastSelect;
        [XmlIgnore, IgnoreDataMember]
        public bool IsLastSelect
        {
            get
            {
                return _isLastSelect;
            }
            set
            {
                if (this._isLastSelect != value)
                {
                    this._isLastSelect = value;
                    this.Notify("IsLastSelect");
                }
            }
        }

        /// <summary>
        /// 1-based slot number taken from the option position.
        /// </summary>
        private int _index;

        [XmlElement]
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        /// <summary>
        /// The option chosen for this slot, or null while the slot is empty.
        /// </summary>
        private SortQuestionItem _item;

        public SortQuestionItem Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;

                this.Notify("Item");
            }
        }
    }
}
