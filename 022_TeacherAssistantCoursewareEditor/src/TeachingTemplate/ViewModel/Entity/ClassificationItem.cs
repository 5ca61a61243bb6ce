/*
 * Holds the editable state of a classification question: a title document with its text style, and
 * a list of item models shown in a ListBox. AddItem builds each new item from the question's
 * Course and Index and puts it at the top of the list. A text item gets its editor focused; an
 * image item is added once a picture is chosen. Backup and Restore keep a cloned snapshot of the
 * list so edits can be rolled back. Clear (and Init) reset the title, the list and the snapshot
 * together.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    /// <summary>
    /// 分类题
    /// </summary>
    [XmlType("ClassificationItem")]
    public class ClassificationItem : ClassificationItemModel
    {
        /// <summary>
        /// Backing store for ImgContentList. AddItem, Restore and Clear change this instance in
        /// place, so a bound view sees their edits; only the setter replaces it.
        /// </summary>
        private ObservableCollection<ClassificationItemModel> _imgContentList = new ObservableCollection<ClassificationItemModel>();

        /// <summary>
        /// 项列表
        /// </summary>
        public ObservableCollection<ClassificationItemModel> ImgContentList
        {
            get
            {
                return _imgContentList;
            }
            set
            {
                _imgContentList = value;
                this.Notify("ImgContentList");
            }
        }

        [XmlIgnore]
        public bool CanAdd
        {
            // True for 0 to 9 items and false from 10 on. The setter ignores the assigned value
            // and only raises a change notification, so bindings re-read this getter.
            get { return _imgContentList.Count < 10; }
            set
            {
                base.Notify("CanAdd");
            }
        }
        /// <summary>
        /// 项列表
        /// </summary>
        public ObservableCollection<ClassificationItemModel> ImgContentListBackup = new ObservableCollection<ClassificationItemModel>();

        public ClassificationItem()
        {
            // The command receives the ListBox showing the items, because AddItem needs it to find
            // the new item's container and to scroll or select.
            AddMultiMediaCommand = new DelegateCommand<ListBox>((list) =>
            {
                AddItem(list);
            });
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// 添加单项
        /// </summary>
        /// <param name="list"></param>
        public void AddItem(ListBox list)
        {
            // Each new item takes the question's Course and Index and a centered 16-point title
            // style, smaller than the question's own 20-point title.
            ClassificationItemModel model = new ClassificationItemModel
            {
                Course = this.Course,
                Index = this.Index,
                TitleTextStyle = new TextStyleModel
                {
                    TextVerticalAlignment = System.Windows.VerticalAlignment.Center,
                    FontAlign = System.Windows.TextAlignment.Center,
                    FontSize = 16,
                    FontFamily = new System.Windows.Media.FontFamily("微软雅黑")
                }
            };           
            switch (TempType)
            {
                case Enum.TeachingTemplateEnum.TemplateType.Text:
                    {
                        model.GotFocusCommand = new DelegateCommand<object>(p =>
                        {
                            DoAddImageContentEvent(p, null);
                        });
                        model.CurDesItem = this.CurDesItem;
                        _imgContentList.Insert(0, model);
                        // Forcing a layout pass lets the ListBox generate a container for the
                        // model just inserted at the top; otherwise ContainerFromItem could return
                        // null.
                        list.UpdateLayout();
                        var item = list.ItemContainerGenerator.ContainerFromItem(model) as ListBoxItem;
                        var cp = CommonUtils.Utils.FindVisualChild<ContentPresenter>(item);
                        // The RichTextBox named ContentTextBox in the item template is focused and
                        // passed to the same handler the item's focus command uses.
                        RichTextBox richTB = cp.ContentTemplate.FindName("ContentTextBox", cp) as RichTextBox;
                        if (richTB != null)
                        {
                            richTB.Focus();
                            DoAddImageContentEvent(richTB, null);
                        }
                    }
                    break;
                default:
                    // Image-type items are added only when OpenImage returns true; otherwise the
                    // list stays unchanged.
                    if (model.OpenImage())
                    {
                        _imgContentList.Insert(0, model);
                        list.ScrollIntoView(model);
                        list.SelectedItem = model;
                    }
                    break;
            }      
            // Assigning any value here just raises the CanAdd notification so the add control
            // re-checks the count.
            CanAdd = true;
        }

        /// <summary>
        /// Each call builds a new snapshot collection, replacing the previous backup.
        /// </summary>
        internal void Backup()
        {
            // Backup holds a Clone of each item, not the live instances. It records the items in
            // the list and their content.
            ImgContentListBackup = new ObservableCollection<ClassificationItemModel>();
            foreach (var item in _imgContentList)
            {
                ImgContentListBackup.Add(item.Clone() as ClassificationItemModel);
            }
        }
        /// <summary>
        /// Clears and refills the existing collection instead of assigning a new one. Because the
        /// snapshot is cloned again, Restore can run several times from one Backup.
        /// </summary>
        internal void Restore()
        {
           this._imgContentList.Clear();
            foreach (var item in ImgContentListBackup)
            {
                this._imgContentList.Add(item.Clone() as ClassificationItemModel);
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            ClearContentText();
            TitleTextStyle = new TextStyleModel
            {
                TextVerticalAlignment = System.Windows.VerticalAlignment.Center,
                FontAlign = System.Windows.TextAlignment.Center,
                FontSize = 20,
                FontFamily = new System.Windows.Media.FontFamily("微软雅黑")
            };
            // The title is rebuilt as one empty paragraph bound to TitleTextStyle, so later style
            // changes apply to the typed title.
            TitleDocument.Blocks.Clear();
            TitleDocument.Blocks.Add(InitParagraphBinding("TitleTextStyle", ""));
            _imgContentList.Clear();
            // The snapshot is cleared too, so a Restore after Clear yields an empty list.
            ImgContentListBackup.Clear();
        }


        /// <summary>
        /// Sets the 20-point centered default title style before the base initialization runs.
        /// </summary>
        protected override void InitField()
        {

            TitleTextStyle = new TextStyleModel
            {
                TextVerticalAlignment = System.Windows.VerticalAlignment.Center,
                FontAlign = System.Windows.TextAlignment.Center,
                FontFamily = new System.Windows.Media.FontFamily("微软雅黑"),
                FontSize = 20
            };
            base.InitField();
        }
    }
    
}
