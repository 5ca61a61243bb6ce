/*
 * Keeps a knowledge-tree gallery of content items: the full list (_imgContentList) and a sliding
 * window of at most ShowCount visible items (_imgContentListShow), whose first index is IndexBegin
 * and in which SelectIndex is the position. SetOptions grows or shrinks the full list and repairs
 * the window, the selection and the selected leaf number. RestoreSelect rebuilds the window from a
 * saved position, and Next steps forward, scrolling the window by one item when the last slot is
 * reached. Each selection change goes through SelectContent, which refreshes the main image, and
 * outside edit mode the image is drawn into gridPreview. PreviewSelectedImgContent keeps a
 * separate copy of an item so that preview styles stay apart from the edited item.
 */
using System.Linq;
using System.Windows.Controls;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using System;
using System.Windows;
using System.Windows.Media;
using System.Xaml;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    /// <summary>
    /// 知识树型
    /// </summary>
    public class KnowledgeTreeCtrlViewModel : GalleryCtrlViewModel
    {
        #region 属性

        /// <summary>
        /// Holds a two-digit decimal string such as "01". SetOptions reads it back with int.Parse
        /// and rewrites it with {0:D2}, so any value stored here must parse as an integer.
        /// </summary>
        private string _SelectedKnowledgeTreeLeafNum = "01";
        /// <summary>
        /// 选中的子树编号
        /// </summary>
        [XmlIgnore]
        public string SelectedKnowledgeTreeLeafNum
        {
            get
            {
                return _SelectedKnowledgeTreeLeafNum;
            }
            set
            {
                _SelectedKnowledgeTreeLeafNum = value;
                Notify("SelectedKnowledgeTreeLeafNum");
            }
        }

        /// <summary>
        /// This is the preview counterpart of the selected leaf number, in the same two-digit
        /// format. Nothing in this class changes it beyond the property itself.
        /// </summary>
        private string _PreviewSelectedKnowledgeTreeLeafNum = "01";
        /// <summary>
        /// 预览选中的子树编号
        /// </summary>
        [XmlIgnore]
        public string PreviewSelectedKnowledgeTreeLeafNum
        {
            get
            {
                return _PreviewSelectedKnowledgeTreeLeafNum;
            }
            set
            {
                _PreviewSelectedKnowledgeTreeLeafNum = value;
                Notify("PreviewSelectedKnowledgeTreeLeafNum");
            }
        }

        /// <summary>
        /// 选中的内容
        /// </summary>
        [XmlIgnore]
        public KnowledgeTreeContentViewModel SelectedKnowledgeTreeContent
        {
            get
            {
                // The as cast gives null rather than throwing when the selected item is an
                // ImageContentViewModel of another type. Items made by InitContent are always
                // KnowledgeTreeContentViewModel.
                return SelectedImgContent as KnowledgeTreeContentViewModel;
            }
            set
            {
                // The assignment goes through the overridden SelectedImgContent setter, and so
                // through SelectContent. A null value is ignored there and the old selection
                // stays, yet the notification below still fires.
                SelectedImgContent = value;
                Notify("SelectedKnowledgeTreeContent");
            }
        }

        /// <summary>
        /// Each of the ten leaf objects starts as its own fresh instance. Unlike the selection
        /// properties above, they are not marked XmlIgnore.
        /// </summary>
        private KnowledgeTreeLeafContentViewModel _LeafFont01 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树01
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont01
        {
            get
            {
                return _LeafFont01;
            }
            set
            {
                _LeafFont01 = value;
                Notify("LeafFont01");
            }
        }

        private KnowledgeTreeLeafContentViewModel _LeafFont02 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树02
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont02
        {
            get
            {
                return _LeafFont02;
            }
            set
            {
                _LeafFont02 = value;
                Notify("LeafFont02");
            }
        }

        private KnowledgeTreeLeafContentViewModel _LeafFont03 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树03
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont03
        {
            get
            {
                return _LeafFont03;
            }
            set
            {
                _LeafFont03 = value;
                Notify("LeafFont03");
            }
        }

        private KnowledgeTreeLeafContentViewModel _LeafFont04 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树04
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont04
        {
            get
            {
                return _LeafFont04;
            }
            set
            {
                _LeafFont04 = value;
                Notify("LeafFont04");
            }
        }

        private KnowledgeTreeLeafContentViewModel _LeafFont05 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树05
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont05
        {
            get
            {
                return _LeafFont05;
            }
            set
            {
                _LeafFont05 = value;
                Notify("LeafFont05");
            }
        }

        private KnowledgeTreeLeafContentViewModel _LeafFont06 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树06
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont06
        {
            get
            {
                return _LeafFont06;
            }
            set
            {
                _LeafFont06 = value;
                Notify("LeafFont06");
            }
        }

        private KnowledgeTreeLeafContentViewModel _LeafFont07 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树07
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont07
        {
            get
            {
                return _LeafFont07;
            }
            set
            {
                _LeafFont07 = value;
                Notify("LeafFont07");
            }
        }

        private KnowledgeTreeLeafContentViewModel _LeafFont08 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树08
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont08
        {
            get
            {
                return _LeafFont08;
            }
            set
            {
                _LeafFont08 = value;
                Notify("LeafFont08");
            }
        }

        private KnowledgeTreeLeafContentViewModel _LeafFont09 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树09
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont09
        {
            get
            {
                return _LeafFont09;
            }
            set
            {
                _LeafFont09 = value;
                Notify("LeafFont09");
            }
        }

        private KnowledgeTreeLeafContentViewModel _LeafFont10 = new KnowledgeTreeLeafContentViewModel();
        /// <summary>
        /// 子树10
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont10
        {
            get
            {
                return _LeafFont10;
            }
            set
            {
                _LeafFont10 = value;
                Notify("LeafFont10");
            }
        }

        /// <summary>
        /// The leaf text fields start as empty strings rather than null, so a binding reads ""
        /// until a value is set.
        /// </summary>
        private string _leafContent01 = "";
        public string LeafContent01
        {
            get
            {
                return _leafContent01;
            }
            set
            {
                _leafContent01 = value;
                Notify("LeafFont01");
            }
        }

        private string _leafContent02 = "";
        public string LeafContent02
        {
            get
            {
                return _leafContent02;
            }
            set
            {
                _leafContent02 = value;
                Notify("LeafFont02");
            }
        }

        private string _leafContent03 = "";
        public string LeafContent03
        {
            get
            {
                return _leafContent03;
            }
            set
            {
                _leafContent03 = value;
                Notify("LeafFont03");
            }
        }

        private string _leafContent04 = "";
        public string LeafContent04
        {
            get
            {
                return _leafContent04;
            }
            set
            {
                _leafContent04 = value;
                Notify("LeafFont04");
            }
        }

        private string _leafContent05 = "";
        public string LeafContent05
        {
            get
            {
                return _leafContent05;
            }
            set
            {
                _leafContent05 = value;
                Notify("LeafFont05");
            }
        }

        private string _leafContent06 = "";
        public string LeafContent06
        {
            get
            {
                return _leafContent06;
            }
            set
            {
                _leafContent06 = value;
                Notify("LeafFont06");
            }
        }

        private string _leafContent07 = "";
        public string LeafContent07
        {
            get
            {
                return _leafContent07;
            }
            set
            {
                _leafContent07 = value;
                Notify("LeafFont07");
            }
        }

        private string _leafContent08 = "";
        public string LeafContent08
        {
            get
            {
                return _leafContent08;
            }
            set
            {
                _leafContent08 = value;
                Notify("LeafFont08");
            }
        }

        private string _leafContent09 = "";
        public string LeafContent09
        {
            get
            {
                return _leafContent09;
            }
            set
            {
                _leafContent09 = value;
                Notify("LeafFont09");
            }
        }

        private string _leafContent10 = "";
        public string LeafContent10
        {
            get
            {
                return _leafContent10;
            }
            set
            {
                _leafContent10 = value;
                Notify("LeafFont10");
            }
        }
        #endregion

        /// <summary>
        /// Adds no setup of its own; the defaults come from the field initializers above.
        /// </summary>
        public KnowledgeTreeCtrlViewModel()
        {
        }

        public override string SerializeToXml()
        {
            //向第一个
            var num = SelectIndex;
            // Sets the window position to the first slot for the length of the serialization, so
            // the XML is written as if the first visible item were selected.
            SelectIndex = 0;
            // The finally block puts the user's position back even when serialization throws. The
            // caller then sees no change in SelectIndex.
            try
            {
                return TeachingTemplateSerializeHelper.SerializeDataContractToXml(this, typeof(KnowledgeTreeCtrlViewModel));
            }
            finally
            {
                SelectIndex = num;
            }
        }

        protected override void InitField()
        {
            base.InitField();
            IsLeft = true;
            GLocation = "Left";
            // Stores the full type name, for example
            // "TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.KnowledgeTreeCtrlViewModel",
            // and not only the short class name.
            _typeName = typeof(KnowledgeTreeCtrlViewModel).ToString();
        }

        /// <summary>
        /// SetOptions calls this for each item it adds. Each new item gets this control's Course,
        /// CurDesItem and current DisplayMode.
        /// </summary>
        protected override ImageContentViewModel InitContent()
        {
            return new KnowledgeTreeContentViewModel()
            {
                Course = Course,
                CurDesItem = CurDesItem,
                TempType = DisplayMode
            };
        }

        protected override void SelectedContentChangedCommandExecute(object obj)
        {
            // The command argument is ignored; the event always reports this control as the
            // source.
            DoSelectedContentChangedEvent(this);
        }

        /// <summary>
        /// 选中的对象
        /// </summary>
        [XmlIgnore]
        public override ImageContentViewModel SelectedImgContent
        {
            get
            {
                return _selectedImgContent;
            }
            set
            {
                // Each assignment, including those in SetOptions and RestoreSelect, runs the full
                // SelectContent path: image refresh, IsSelected reset, notification and text
                // refresh.
                SelectContent(value);
            }
        }

        /// <summary>
        /// Holds a detached copy built in the PreviewSelectedImgContent setter. It is never one of
        /// the items in ImgContentList.
        /// </summary>
        private ImageContentViewModel _previewSelectedImgContent;

        /// <summary>
        /// 预览的图片的选择
        /// </summary>
        [XmlIgnore]
        public ImageContentViewModel PreviewSelectedImgContent
        {
            get
            {
                return _previewSelectedImgContent;
            }
            set
            {
                // The main image is refreshed before the null check, so a non-null item whose
                // GetShowImage is false leaves the current image in place.
                if (value != null && value.GetShowImage())
                {
                    ShowMainImage(value.ContentImageName);
                }
                // Null leaves the previous preview copy in place and raises no change
                // notification.
                if (value == null)
                {
                    return;
                }
                // Each assignment builds a new plain ImageContentViewModel, not the
                // KnowledgeTreeContentViewModel subtype. A cast like the one in
                // SelectedKnowledgeTreeContent would therefore give null for it.
                _previewSelectedImgContent = new ImageContentViewModel();

                _previewSelectedImgContent.CanFull = value.CanFull;
                _previewSelectedImgContent.Course = value.Course;
                _previewSelectedImgContent.AddMultiMediaCommand = value.AddMultiMediaCommand;
                _previewSelectedImgContent.ContentAudioName = value.ContentAudioName;
                _previewSelectedImgContent.ContentBrush = value.ContentBrush;
                _previewSelectedImgContent.ContentDocument = value.ContentDocument;
                _previewSelectedImgContent.ContentDocumentString = value.ContentDocumentString;
                _previewSelectedImgContent.ContentImageName = value.ContentImageName;
                // Each text style is rebuilt as a new TextStyleModel, so changing this style
                // object later does not change the source item's style object. Each of the six
                // style properties read here must be non-null on value, or this line throws.
                _previewSelectedImgContent.ContentTextStyle = new TextStyleModel()
                {
                    CanBold = value.ContentTextStyle.CanBold,
                    CanItalic = value.ContentTextStyle.CanItalic,
                    CanUnderLine = value.ContentTextStyle.CanUnderLine,
                    FontAlign = value.ContentTextStyle.FontAlign,
                    FontFamily = value.ContentTextStyle.FontFamily,
                    FontFamilyString = value.ContentTextStyle.FontFamilyString,
                    FontForeground = value.ContentTextStyle.FontForeground,
                    FontForegroundValue = value.ContentTextStyle.FontForegroundValue,
                    FontSize = value.ContentTextStyle.FontSize,
                    TextFontModel = value.ContentTextStyle.TextFontModel,
                    TextSymble = value.ContentTextStyle.TextSymble,
                    TextVerticalAlignment = value.ContentTextStyle.TextVerticalAlignment
                };
                _previewSelectedImgContent.ContentTextStyleDefault = new TextStyleModel()
                {
                    CanBold = value.ContentTextStyleDefault.CanBold,
                    CanItalic = value.ContentTextStyleDefault.CanItalic,
                    CanUnderLine = value.ContentTextStyleDefault.CanUnderLine,
                    FontAlign = value.ContentTextStyleDefault.FontAlign,
                    FontFamily = value.ContentTextStyleDefault.FontFamily,
                    FontFamilyString = value.ContentTextStyleDefault.FontFamilyString,
                    FontForeground = value.ContentTextStyleDefault.FontForeground,
                    FontForegroundValue = value.ContentTextStyleDefault.FontForegroundValue,
                    FontSize = value.ContentTextStyleDefault.FontSize,
                    TextFontModel = value.ContentTextStyleDefault.TextFontModel,
                    TextSymble = value.ContentTextStyleDefault.TextSymble,
                    TextVerticalAlignment = value.ContentTextStyleDefault.TextVerticalAlignment
                };
                _previewSelectedImgContent.ContentVideoName = value.ContentVideoName;
                _previewSelectedImgContent.CurDesItem = value.CurDesItem;
                _previewSelectedImgContent.DescriptionDocument = value.DescriptionDocument;
                _previewSelectedImgContent.DescriptionDocumentString = value.DescriptionDocumentString;
                _previewSelectedImgContent.DescriptionTextStyle = new TextStyleModel()
                {
                    CanBold = value.DescriptionTextStyle.CanBold,
                    CanItalic = value.DescriptionTextStyle.CanItalic,
                    CanUnderLine = value.DescriptionTextStyle.CanUnderLine,
                    FontAlign = value.DescriptionTextStyle.FontAlign,
                    FontFamily = value.DescriptionTextStyle.FontFamily,
                    FontFamilyString = value.DescriptionTextStyle.FontFamilyString,
                    FontForeground = value.DescriptionTextStyle.FontForeground,
                    FontForegroundValue = value.DescriptionTextStyle.FontForegroundValue,
                    FontSize = value.DescriptionTextStyle.FontSize,
                    TextFontModel = value.DescriptionTextStyle.TextFontModel,
                    TextSymble = value.DescriptionTextStyle.TextSymble,
                    TextVerticalAlignment = value.DescriptionTextStyle.TextVerticalAlignment
                };
                _previewSelectedImgContent.DescriptionTextStyleDefault = new TextStyleModel()
                {
                    CanBold = value.DescriptionTextStyleDefault.CanBold,
                    CanItalic = value.DescriptionTextStyleDefault.CanItalic,
                    CanUnderLine = value.DescriptionTextStyleDefault.CanUnderLine,
                    FontAlign = value.DescriptionTextStyleDefault.FontAlign,
                    FontFamily = value.DescriptionTextStyleDefault.FontFamily,
                    FontFamilyString = value.DescriptionTextStyleDefault.FontFamilyString,
                    FontForeground = value.DescriptionTextStyleDefault.FontForeground,
                    FontForegroundValue = value.DescriptionTextStyleDefault.FontForegroundValue,
                    FontSize = value.DescriptionTextStyleDefault.FontSize,
                    TextFontModel = value.DescriptionTextStyleDefault.TextFontModel,
                    TextSymble = value.DescriptionTextStyleDefault.TextSymble,
                    TextVerticalAlignment = value.DescriptionTextStyleDefault.TextVerticalAlignment
                };
                _previewSelectedImgContent.GotFocusCommand = value.GotFocusCommand;
                _previewSelectedImgContent.ImageName = value.ImageName;
                // IsSelected is copied once. Because the copy is not in ImgContentList, the reset
                // loop in SelectContent never clears it.
                _previewSelectedImgContent.IsSelected = value.IsSelected;
                _previewSelectedImgContent.Show = value.Show;
                _previewSelectedImgContent.ShowAudio = value.ShowAudio;
                _previewSelectedImgContent.ShowImage = value.ShowImage;
                _previewSelectedImgContent.ShowText = value.ShowText;
                _previewSelectedImgContent.ShowVideo = value.ShowVideo;
                _previewSelectedImgContent.TempType = value.TempType;
                _previewSelectedImgContent.ThumbnailImageName = value.ThumbnailImageName;
                _previewSelectedImgContent.TitleDocument = value.TitleDocument;
                _previewSelectedImgContent.TitleDocumentString = value.TitleDocumentString;
                _previewSelectedImgContent.TitleTextStyle = new TextStyleModel()
                {
                    CanBold = value.TitleTextStyle.CanBold,
                    CanItalic = value.TitleTextStyle.CanItalic,
                    CanUnderLine = value.TitleTextStyle.CanUnderLine,
                    FontAlign = value.TitleTextStyle.FontAlign,
                    FontFamily = value.TitleTextStyle.FontFamily,
                    FontFamilyString = value.TitleTextStyle.FontFamilyString,
                    FontForeground = value.TitleTextStyle.FontForeground,
                    FontForegroundValue = value.TitleTextStyle.FontForegroundValue,
                    FontSize = value.TitleTextStyle.FontSize,
                    TextFontModel = value.TitleTextStyle.TextFontModel,
                    TextSymble = value.TitleTextStyle.TextSymble,
                    TextVerticalAlignment = value.TitleTextStyle.TextVerticalAlignment
                };
                _previewSelectedImgContent.TitleTextStyleDefault = new TextStyleModel()
                {
                    CanBold = value.TitleTextStyleDefault.CanBold,
                    CanItalic = value.TitleTextStyleDefault.CanItalic,
                    CanUnderLine = value.TitleTextStyleDefault.CanUnderLine,
                    FontAlign = value.TitleTextStyleDefault.FontAlign,
                    FontFamily = value.TitleTextStyleDefault.FontFamily,
                    FontFamilyString = value.TitleTextStyleDefault.FontFamilyString,
                    FontForeground = value.TitleTextStyleDefault.FontForeground,
                    FontForegroundValue = value.TitleTextStyleDefault.FontForegroundValue,
                    FontSize = value.TitleTextStyleDefault.FontSize,
                    TextFontModel = value.TitleTextStyleDefault.TextFontModel,
                    TextSymble = value.TitleTextStyleDefault.TextSymble,
                    TextVerticalAlignment = value.TitleTextStyleDefault.TextVerticalAlignment
                };
                // The notification is raised only after all fields are filled, so bindings read a
                // complete copy.
                Notify("PreviewSelectedImgContent");
            }
        }

        /// <summary>
        /// Makes value the single selected item and makes the display follow it. The second
        /// parameter is not read.
        /// </summary>
        private void SelectContent(ImageContentViewModel value, bool flag = true)
        {
            // Null is a no-op: the old selection, its IsSelected flag and the image all stay as
            // they were.
            if (value == null)
            {
                return;
            }
            if (value != null && value.GetShowImage())
            {
                ShowMainImage(value.ContentImageName);
            }
            // Clears the flag on every item in the full list, not only the visible window. Exactly
            // one item, value, ends up selected even if it is outside ImgContentList.
            foreach (ImageContentViewModel content in ImgContentList)
            {
                content.IsSelected = false;
            }
            value.IsSelected = true;
            _selectedImgContent = value;
            Notify("SelectedImgContent");
            // These two steps run after the notification, so the new item takes the control's
            // current DisplayMode and rebuilds its shown text before a binding reads it.
            SelectedImgContent.TempType = DisplayMode;
            SelectedImgContent.SetShowText();
        }

        /// <summary>
        /// 显示全屏内容
        /// </summary>
        /// <param name="imageName"></param>
        public override void ShowMainImage(string imageName)
        {
            // Drops any earlier preview canvas first, so repeated calls do not pile canvases into
            // gridPreview.
            ReleaseObject();
            if (IsEditedMode == true)
            {
                base.ShowMainImage(imageName);
            }
            else
            {
                // Outside edit mode an empty or null name leaves the grid empty, because
                // ReleaseObject has already cleared any earlier canvas.
                if (!string.IsNullOrEmpty(imageName))
                {
                    ImgCanvasPreview = new Canvas();
                    ImgPreview = CommonUtils.Utils.PathToBitmapImage(imageName);
                    // Stretch.Uniform scales the picture to fit the canvas and keeps its aspect
                    // ratio.
                    ImgCanvasPreview.Background = new ImageBrush(ImgPreview)
                    {
                        Stretch = Stretch.Uniform
                    };
                    // The grid's children are cleared before the add, so the grid holds only this
                    // one canvas.
                    gridPreview.Children.Clear();
                    gridPreview.Children.Add(ImgCanvasPreview);
                }
            }
        }

        /// <summary>
        /// The view must assign this before a preview-mode ShowMainImage with a non-empty name,
        /// since that method reads gridPreview.Children directly.
        /// </summary>
        [XmlIgnore]
        public Grid gridPreview;
        /// <summary>
        /// Holds the canvas made by ShowMainImage; it is non-null only while a preview image is
        /// shown in gridPreview.
        /// </summary>
        Canvas ImgCanvasPreview;
        System.Windows.Media.ImageSource ImgPreview;

        /// <summary>
        /// 资源释放
        /// </summary>

        public override void ReleaseObject()
        {
            // The grid is cleared only when this control created a canvas. A null canvas means
            // nothing of this control's is in gridPreview.
            if (ImgCanvasPreview != null)
            {
                gridPreview.Children.Clear();
                ImgCanvasPreview.Background = null;
                ImgCanvasPreview = null;
            }
            // The base release runs after this class's canvas cleanup, whichever branch was taken.
            base.ReleaseObject();
        }

        /// <summary>
        /// Resizes the full list to num items and keeps the window, the selection and the leaf
        /// number consistent. If num equals the current count, only the counters and the two flags
        /// at the end are updated.
        /// </summary>
        public override void SetOptions(int num)
        {
            int count = _imgContentList.Count;
            if (num > count)
            {
                for (int i = 0; i < num - count; i++)
                {
                    ImageContentViewModel item = InitContent();
                    _imgContentList.Add(item);
                    // New items fill free window slots until ShowCount is reached. Later items
                    // stay hidden, with Show left as InitContent set it.
                    if (_imgContentListShow.Count < ShowCount)
                    {
                        item.Show = true;
                        _imgContentListShow.Add(item);
                    }
                    // The add event is raised once for each new item, in list order.
                    DoAddImageContentEvent(_imgContentList[_imgContentList.Count - 1]);
                }
                // After growing, a selection that is not visible is moved to the first visible
                // item.
                if (!_imgContentListShow.Contains(SelectedImgContent))
                {
                    SelectedImgContent = _imgContentListShow[0];
                }
            }
            else if (num < count)
            {

                // The leaf number is clamped to the new size. For example, with num 5 and leaf
                // "07", 5 < 7 gives "05". With leaf "03" it stays as it is.
                if (num < int.Parse(SelectedKnowledgeTreeLeafNum))
                {
                    SelectedKnowledgeTreeLeafNum = string.Format("{0:D2}", num);
                }
                for (int i = 0; i < count - num; i++)
                {
                    // Removes from the end. With count 10 and num 7, i runs 0 to 2 and removes
                    // indices 9, 8 and 7, so the first num items keep their places.
                    _imgContentList.RemoveAt(count - i - 1);
                }
                // When every remaining item fits in the window, the window is rebuilt to show all
                // of them from index 0.
                if (num <= ShowCount)
                {
                    _imgContentListShow.Clear();
                    _imgContentList.ToList().ForEach(m =>
                    { 
                        m.Show = true; 
                        _imgContentListShow.Add(m); 
                    });
                    IndexBegin = 0;
                }
                else
                {
                    // end_index is the full-list index of the last visible item. With IndexBegin 5
                    // and 5 visible items it is 9.
                    int end_index = IndexBegin + _imgContentListShow.Count - 1;
                    // The window is moved only if it now reaches past the last remaining item. For
                    // example, with ShowCount 5, num 8 and end_index 9, IndexBegin becomes 3 and
                    // items 3 to 7 are shown. A window that still fits is left untouched.
                    if (end_index > num - 1)
                    {
                        _imgContentListShow.Clear();
                        _imgContentList.ToList().ForEach(m =>
                        {
                            m.Show = false;
                        });
                        IndexBegin = num - ShowCount;
                        for (int i = IndexBegin; i < _imgContentList.Count; i++)
                        {
                            if (_imgContentListShow.Count >= ShowCount)
                            {
                                break;
                            }
                            _imgContentList[i].Show = true;
                            _imgContentListShow.Add(_imgContentList[i]);
                        }
                    }
                }
                // When shrinking, a selection that was removed or scrolled out falls to the last
                // visible item.
                if (!_imgContentListShow.Contains(SelectedImgContent))
                {
                    SelectedImgContent = _imgContentListShow.Last();
                }
            }
            ListItemNum = _imgContentList.Count;
            // These flags allow between 3 and 10 items: adding stops at 10 and removing stops at
            // 3.
            CanAddNum = num < 10;
            CanSubNum = num > 3;
        }

        /// <summary>
        /// Restores a saved window and selection. selectIndex is a position inside the visible
        /// window, not in the full list.
        /// </summary>
        protected override void RestoreSelect(int selectIndex, int indexBegin, bool reload = false)
        {
            // An empty list is a no-op, because indexing the window below would throw.
            if (_imgContentList.Count == 0)
            {
                return;
            }
            // The window is rebuilt only when it has moved or a reload is forced, with up to
            // ShowCount items starting at indexBegin.
            if (reload || IndexBegin != indexBegin)
            {
                //当数量改变时重新装载
                IndexBegin = indexBegin;
                _imgContentListShow.Clear();
                // All items are hidden first, so after the loop only the items inside the new
                // window have Show set to true.
                _imgContentList.ToList().ForEach(m => { m.Show = false; });
                for (int i = IndexBegin; i < _imgContentList.Count; i++)
                {
                    if (_imgContentListShow.Count >= ShowCount)
                    {
                        break;
                    }
                    _imgContentListShow.Add(_imgContentList[i]);
                    _imgContentList[i].Show = true;
                }
                // The position is set before the selection, because the item is looked up in the
                // rebuilt window at that index.
                SelectIndex = selectIndex;
                SelectedImgContent = _imgContentListShow[SelectIndex];
            }
            else
            {
                // When the window is unchanged, selection runs only on a real index change, which
                // avoids repeating SelectContent's side effects.
                if (SelectIndex != selectIndex)
                {
                    SelectIndex = selectIndex;
                    SelectedImgContent = _imgContentListShow[SelectIndex];
                }
            }

        }

        /// <summary>
        /// Clears each item's data for the current DisplayMode, then rebuilds the shown text of the
        /// selected item. There must be a selection, or the last line throws.
        /// </summary>
        public void ClearData()
        {
            for (int i = 0; i < _imgContentList.Count; i++)
            {
                _imgContentList[i].ClearData(DisplayMode);
            }
            SelectedImgContent.SetShowText();
        }

        /// <summary>
        /// Moves the selection one step forward. While the window can still scroll, it keeps the
        /// selection on the next-to-last slot, so the last slot shows the item that comes next.
        /// </summary>
        protected override void Next()
        {
            SelectIndex++;
            // While the new position is before the last slot, only the selection moves.
            if (SelectIndex < ShowCount - 1)
            {
                SelectContent(_imgContentListShow[SelectIndex]);
            }
            else if (SelectIndex == ShowCount - 1)
            {
                // Reaching the last slot scrolls the window when SelectIndexAll is below
                // DefaultNum - 1. SelectIndexAll is read after SelectIndex has been incremented.
                if (SelectIndexAll < DefaultNum - 1)
                {
                    // The first visible item is hidden and removed, and IndexBegin moves by one to
                    // match.
                    _imgContentListShow[0].Show = false;
                    _imgContentListShow.RemoveAt(0);
                    IndexBegin += 1;
                    // The full-list item at SelectIndexAll is appended and shown in the last slot.
                    _imgContentListShow.Add(_imgContentList[SelectIndexAll]);
                    _imgContentListShow[_imgContentListShow.Count - 1].Show = true;
                    // Example with ShowCount 5: the window shows items 0 to 4 with the selection
                    // at slot 3. SelectIndex becomes 4 and the window scrolls to items 1 to 5.
                    // Slot 3 now holds item 4, so the selection moves forward one item and stays
                    // on the next-to-last slot.
                    SelectIndex = ShowCount - 2;
                    SelectContent(_imgContentListShow[SelectIndex]);
                }
                else
                {
                    // When the window cannot scroll any further, the selection stays on the last
                    // slot.
                    SelectIndex = ShowCount - 1;
                    SelectContent(_imgContentListShow[SelectIndex]);
                }
            }
        }
    }
}
