/*
 * Implements a word-ordering exercise in which the author types each sentence into a title
 * document with separator marks and the learner rebuilds it by clicking the words in order.
 * MakeSentenceCtrlViewMode wraps a MakeSentenceModel and exposes the commands the view binds to.
 * The model holds one MakeSentenceItem per exercise line. Split turns each item's title document
 * into an ordered WordListBackup, ConfusionOptions shuffles that list into WordList, clicks append
 * words to WordListSelect, and Comment compares the selection with the backup order. Split must
 * run before ConfusionOptions, because the shuffle reads only WordListBackup.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Runtime.Serialization;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Documents;
using System.Windows.Markup;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    #region 主视图model

    /// <summary>
    /// 连词成句View的Model
    /// </summary>
    public class MakeSentenceCtrlViewMode
    {
        #region 直接被序列化的数据
        /// <summary>
        /// 视图
        /// </summary>
        public string XML;
        /// <summary>
        /// 数据模型
        /// </summary>
        public MakeSentenceModel Model { get; set; }
        #endregion

        /// <summary>
        /// 是否初始化
        /// </summary>
        private bool isInit = false;

        #region 构造函数
        /// <summary>
        /// 自身自己调用需初始化
        /// </summary>
        public MakeSentenceCtrlViewMode()
        {
            // A fresh model starts in edit mode with Text display, and Init(null) finds the list
            // empty and creates three default items. DefaultNum stays 0 here, so loops bounded by
            // it run zero times until it is set.
            Model = new MakeSentenceModel();
            Model.DisplayMode = Enum.TeachingTemplateEnum.TemplateType.Text;
            Model.IsEditedMode = true;
            Model.Init(null);
        }

        /// <summary>
        /// 参数含Model
        /// </summary>
        /// <param name="model"></param>
        public MakeSentenceCtrlViewMode(MakeSentenceModel model)
        {
            // IsPlayMode is set to the opposite of IsEditedMode. Because the list is already
            // filled, Init reattaches Course and the shared TitleAttribute to each loaded item and
            // rebuilds its separator controls instead of adding items.
            Model = model;
            Model.IsPlayMode = !Model.IsEditedMode;
            Model.Init(null);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 播放模式，初始化加载
        /// </summary>
        public void IniPlay()
        {
            // The isInit flag makes a second call a no-op, so the words are split and shuffled
            // once per view model.
            if (isInit)
            {
                return;
            }
            isInit = true;
            //检查是否有解释
            Model.CheckHasInterpretation();
            // In play mode, Split fills WordListBackup first and ConfusionOptions then shuffles
            // it. Reversing the two calls would shuffle an empty or out-of-date backup.
            if (!Model.IsEditedMode)
            {
                //打散连词
                Model.Split();
                //打散选项
                Model.ConfusionOptions();
            }
        }
        #endregion

        #region 选择事件
        /// <summary>
        /// 勾选后出发的命令
        /// </summary>
        public DelegateCommand<CheckBox> CheckCommand
        {
            get
            {
                // Each read of the property builds a new command instance. The handler expects the
                // CheckBox's DataContext to be a WordItem.
                return new DelegateCommand<CheckBox>((cb) =>
                {
                    WordItem cbItem = cb.DataContext as WordItem;
                    // IndexParent is copied from the owning item's Index in AddWord. That value
                    // must equal the item's position in ImgContentList for this lookup to reach
                    // the right item.
                    MakeSentenceItem imgitem = Model.ImgContentList[cbItem.IndexParent];
                    // Words are appended in click order, and that order is what Comment later
                    // checks against WordListBackup.
                    imgitem.WordListSelect.Add(cbItem);
                });
            }
        }

        /// <summary>
        /// 插入分隔符
        /// </summary>
        public DelegateCommand<BasicRichTextBox> InsertSepCommand
        {
            get
            {
                // The richBox argument is ignored. InsertSep uses the rich text box last recorded
                // by TitleGotFocusCommand.
                return new DelegateCommand<BasicRichTextBox>((richBox) =>
                  {
                      Model.InsertSep();
                  });
            }
        }


        /// <summary>
        /// 判断/答案
        /// </summary>
        public DelegateCommand<Grid> CommentButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    // The button cycles through two states by its text: the first click grades the
                    // answers and restyles the button, and the second click reveals the answer and
                    // hides the button.
                    Style answerStyle = Application.Current.FindResource("DaAnButtonStyle") as Style;
                    Style commentStyle = Application.Current.FindResource("PanDuanButtonStyle") as Style;

                    Button answerButton = grid.FindName("answerButton") as Button;
                    // Grading happens only on the first click. Model.Comment sets IsRight on each
                    // item and ShowAnswer to true.
                    if (answerButton.Content.ToString() == "判断")
                    {
                        //将判断按钮替换为答案按钮
                        answerButton.Content = "答案";
                        answerButton.Style = answerStyle;
                        //改变其他未选中或错误项的颜色
                        Model.Comment();
                        // Content has just been set to "答案", so without this return the next check
                        // would also match and the answer would be revealed in the same click.
                        return;
                    }
                    if (answerButton.Content.ToString() == "答案")
                    {
                        //显示正确答案
                        Model.GetAnswer();
                        // The button stays collapsed until ResetCommentButton makes it visible
                        // again during redo or preview.
                        answerButton.Visibility = Visibility.Collapsed;
                    }

                });

            }
        }
        /// <summary>
        /// 重做
        /// </summary>
        public DelegateCommand<Grid> RepeatButtonCommand
        {
            get
            {
                // Redo resets only the button and the shuffle. ConfusionOptions clears every
                // selection, and no Split runs, so the words come from the existing
                // WordListBackup.
                return new DelegateCommand<Grid>((grid) =>
                {
                    //判断/答案按钮变为判断按钮
                    ResetCommentButton(grid);
                    //打乱选项
                    Model.ConfusionOptions();
                });
            }
        }
        /// <summary>
        /// 点击显示解释
        /// </summary>
        public DelegateCommand<Grid> InterpretationShowButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    // Hides the grid passed in. The close command makes it visible again.
                    grid.Visibility = Visibility.Hidden;
                    //编辑模式下，聚焦到BasicRichTextBox;
                    if (Model.IsEditedMode)
                    {
                        // The grid must contain a BasicRichTextBox named "interpretation". If it
                        // doesn't, focusing is skipped.
                        var interpretation = grid.FindName("interpretation") as BasicRichTextBox;
                        if (interpretation != null)
                        {
                            Model.GotFocusCommand.Execute(interpretation);
                        }
                    }
                    // Font editing is enabled only while the interpretation panel is open. The
                    // close command turns it off again.
                    Model.TextFontIsEnable = true;
                });
            }
        }
        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        public DelegateCommand<Grid> InterpretationCloseButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    grid.Visibility = Visibility.Visible;
                    // Recomputes HasInterpretation from the rich text box after editing, so the
                    // view reflects whether any text was entered.
                    Model.CheckHasInterpretation();
                    Model.TextFontIsEnable = false;
                });
            }
        }

        public DelegateCommand<Grid> PreviewButtonCommand
        {
            get
            {
                // This toggles between edit and preview. The branch tests the old mode, and the
                // flag is flipped only at the end.
                return new DelegateCommand<Grid>((grid) =>
                {
                    //从编辑模式切换到预览时先重置属性
                    if (Model.IsEditedMode)
                    {
                        // The XML snapshot is taken before Split and ConfusionOptions rebuild and
                        // shuffle the word lists.
                        XML = SerializeToXml();
                        //检查是否有解释
                        Model.CheckHasInterpretation();
                        //判断/答案按钮变为判断按钮
                        ResetCommentButton(grid);
                        //打乱连词
                        Model.Split();
                        //打乱选项
                        Model.ConfusionOptions();
                    }
                    else
                    {
                        // Leaving preview discards the snapshot.
                        XML = "";
                    }
                    Model.IsEditedMode = !Model.IsEditedMode;
                });
            }
        }
        /// <summary>
        /// 重置按钮 判断
        /// 切换模式显示当前按钮状态：set后视图会有不知名bug存在
        /// </summary>
        /// <param name="grid"></param>
        void ResetCommentButton(Grid grid)
        {
            // The grid must contain a Button named "answerButton". The button is put back to its
            // first-click state: text "判断", grading style, and visible.
            Button answerButton = grid.FindName("answerButton") as Button;
            answerButton.Content = "判断";
            answerButton.Style = Application.Current.FindResource("PanDuanButtonStyle") as Style;
            answerButton.Visibility = Visibility.Visible;
        }
        #endregion

        /// <summary>
        /// 序列化生成xml字符串
        /// </summary>
        /// <returns></returns>
        public string SerializeToXml()
        {
            // IsEditedMode and IsPlayMode carry IgnoreDataMember, so neither mode flag is part of
            // the XML.
            return TeachingTemplateSerializeHelper.SerializeDataContractToXml(Model, typeof(MakeSentenceModel));
        }

        /// <summary>
        /// 通过序列化XML反序列化生成模型
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static MakeSentenceCtrlViewMode DeserializeDataContractFromXml(string xml)
        {
            // The result goes through the model constructor, so Init runs on the loaded items
            // before the view model is returned.
            var newModel = TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(xml, typeof(MakeSentenceModel)) as MakeSentenceModel;
            //反序列化播放模式应该为 播放模式
            return new MakeSentenceCtrlViewMode(newModel);
        }
    }
    #endregion

    #region 数据模型
    /// <summary>
    /// 连词成句Model
    /// </summary>
    public class MakeSentenceModel : ImageContentViewModel
    {

        #region 重写模型属性
        /// <summary>
        /// 备选词汇列表
        /// </summary>
        public ObservableCollection<MakeSentenceItem> ImgContentList
        {
            get
            {
                return _imgContentList;
            }
            set
            {
                // Unlike the other setters, this one notifies even when the same collection is
                // assigned again.
                _imgContentList = value;
                Notify("ImgContentList");
            }
        }
        /// <summary>
        /// 显示方向
        /// </summary>
        public virtual Enum.TeachingTemplateEnum.TemplateType DisplayMode
        {
            get
            {
                return _displayMode;
            }
            set
            {
                if (_displayMode != value)
                {
                    _displayMode = value;
                    Notify("DisplayMode");
                }
            }
        }
        /// <summary>
        /// 是否为编辑模式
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
                if (_isEditedMode != value)
                {
                    _isEditedMode = value;
                    Notify("IsEditedMode");
                }
            }
        }
        /// <summary>
        /// 是否为播放模式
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
                if (_isPlayMode != value)
                {
                    _isPlayMode = value;
                    Notify("IsPlayMode");
                }
            }
        }
        #endregion
        /// <summary>
        /// 解释内容是否为空
        /// </summary>
        public bool HasInterpretation
        {
            get
            {
                return _hasInterpretation;
            }
            set
            {
                if (_hasInterpretation != value)
                {
                    _hasInterpretation = value;
                    Notify("HasInterpretation");
                }
            }
        }
        /// <summary>
        /// 媒体文件
        /// </summary>
        public string Media
        {
            get
            {
                return _media;
            }
            set
            {
                if (_media != value)
                {
                    _media = value;
                    Notify("Media");
                }
            }
        }

        #region 与序列化显示相关的变量
        /// <summary>
        /// 默认选项数目
        /// </summary>
        [XmlElement]
        public int DefaultNum
        {
            get
            {
                return _defaultNum;
            }
            set
            {
                if (_defaultNum != value)
                {
                    // SetOptions runs before the backing field changes, so the item list is
                    // resized to the new count first. For example, going from 3 to 2 removes the
                    // last item. Comment, GetAnswer, ConfusionOptions and Split index
                    // ImgContentList from 0 to DefaultNum-1, so the list must hold at least
                    // DefaultNum items.
                    SetOptions(value);
                    _defaultNum = value;
                    Notify("DefaultNum");
                }
            }
        }
        /// <summary>
        /// 显示答案
        /// </summary>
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
                Notify("ShowAnswer");
            }
        }
        /// <summary>
        /// 编辑中状态
        /// </summary>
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
                Notify("IsWorking");
            }
        }
        #endregion

        #region 字体属性相关的变量
        /// <summary>
        /// 绑定字体属性时 可以做实时修改（退出时不刷新了）
        /// </summary>
        [XmlElement]
        public bool TextFontIsEnable
        {
            get
            {
                return _textFontIsEnable;
            }
            set
            {
                _textFontIsEnable = value;
                Notify("TextFontIsEnable");
            }
        }
        //记录分隔符属性的变量
        private FontStyleAttribute _titleAttribute = new FontStyleAttribute() {FontType="微软雅黑",FontSize=24,FontColor=Colors.Black };
        /// <summary>
        /// 标题
        /// </summary>
        public FontStyleAttribute TitleAttribute
        {
            // Init and SetOptions hand this same instance to every item, and each inserted
            // SepControl gets it as its DataContext. All separators therefore share one font
            // setting.
            get
            {
                return _titleAttribute;
            }
            set
            {
                _titleAttribute = value;
            }
        }
        /// <summary>
        /// 记录当前选中标题控件的变量
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<BasicRichTextBox> TitleGotFocusCommand
        {
            get
            {
                // Records the last title box that gained focus, for use by InsertSep.
                return new DelegateCommand<BasicRichTextBox>((rich) =>
                {
                    selectRich = rich;
                });
            }
        }
        /// <summary>
        /// 记录选中的控件变量
        /// </summary>
        BasicRichTextBox selectRich = null;
        /// <summary>
        /// 插入分隔符
        /// </summary>
        public void InsertSep()
        {
            try
            {
                // Nothing is inserted until a title box has gained focus.
                if (selectRich==null)
                {
                    return;
                }
                // The separator is bound to the model's TitleAttribute rather than a per-item
                // copy.
                SepControl item = new SepControl() { DataContext = TitleAttribute };
                // The InlineUIContainer constructor inserts the separator at the current caret
                // position of the recorded box.
                InlineUIContainer inline = new InlineUIContainer(item, selectRich.CaretPosition);
                inline.BaselineAlignment = BaselineAlignment.Center;

                selectRich.ShowWatermak = false; //清除在影藏光标中显示的水印

                // Moving the caret past the inserted container makes further typing continue after
                // the separator, not before it.
                selectRich.CaretPosition = inline.ElementEnd;
                selectRich.Focus();
                // Reapplies the box's scale, presumably so the new control matches the existing
                // content.
                RichTextBoxUtils.SetControlScale(selectRich, selectRich.RTBScale);
            }
            catch (Exception ex)
            {
                // Exceptions are logged at Info level and swallowed, so a failed insert leaves the
                // document as it was at the point of failure.
                Logger.Log.Info("连词成句插入分隔符报错:" + ex);
            }
        }
        #endregion

        #region 初始化 加载内容时 同一个控制程序对相关属性进行初始化

        /// <summary>
        /// 初始化控件的 课件模型 公共字体属性等
        /// </summary>
        /// <param name="course"></param>
        public void Init(CoursewareEditor.PageManager.Courseware course)
        {
            // Course is stored even when null, as both view-model constructors pass it. Items
            // created here and in SetOptions receive it.
            this.Course = course;

            // An empty list means a new exercise: three items with Index 0 to 2 are created. These
            // items have no separators yet, so BindFontSize is not needed for them.
            if (ImgContentList.Count == 0)
            {
                //三个选项
                for (int i = 0; i < 3; i++)
                {
                    MakeSentenceItem item = new MakeSentenceItem();
                    item.Index = i;
                    item.Course = Course;
                    item.CurDesItem = CurDesItem;
                    item.TitleAttribute = TitleAttribute;
                    ImgContentList.Add(item);
                }
                return;
            }
            // Loaded items get the current Course and the shared TitleAttribute. BindFontSize then
            // rebinds their separator controls to that shared font. CurDesItem is not reassigned
            // on this path.
            foreach (var item in ImgContentList)
            {
                item.Course = Course;
                item.TitleAttribute = TitleAttribute;
                item.BindFontSize();
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 显示答案
        /// </summary>
        public void Comment()
        {
            // Grades each of the first DefaultNum items and then switches the view to the graded
            // state: ShowAnswer becomes true and IsWorking false.
            for (int i = 0; i < DefaultNum; i++)
            {
                ImgContentList[i].Comment();
            }
            ShowAnswer = true;
            IsWorking = false;
        }
        /// <summary>
        /// 显示对错
        /// </summary>
        public void GetAnswer()
        {
            // Fills each item's selection with the correct order, clears ShowAnswer and ends the
            // working state.
            ShowAnswer = false;
            for (int i = 0; i < DefaultNum; i++)
            {
                ImgContentList[i].GetAnswer();
            }
            IsWorking = false;
        }

        /// <summary>
        /// 检查解释是否包含内容
        /// </summary>
        public void CheckHasInterpretation()
        {
            // RichTextBoxIsEmpty is inherited, and the flag is its negation.
            HasInterpretation = !RichTextBoxIsEmpty();
        }


        /// <summary>
        /// 根据模式 输入的选项数 修改控件
        /// </summary>
        /// <param name="num"></param>
        void SetOptions(int num)
        {
            // SetOptions does nothing on an empty list, so the item count follows DefaultNum only
            // after Init has created the first items.
            if (ImgContentList.Count == 0)
            {
                return;
            }
            // Shrinking removes items from the end. For example, a count of 3 and num 1 removes
            // indices 2 and then 1, keeping each remaining Index equal to its position.
            if (ImgContentList.Count > num)
            {
                for (int i = ImgContentList.Count - 1; i >= num; i--)
                {
                    ImgContentList.RemoveAt(i);
                }
                return;
            }
            // Growing appends items whose Index is their position. For example, a count of 3 and
            // num 5 adds Index 3 and 4 with the shared Course, CurDesItem and TitleAttribute.
            for (int i = ImgContentList.Count; i < num; i++)
            {
                MakeSentenceItem item = new MakeSentenceItem();
                item.Index = i;
                item.Course = Course;
                item.CurDesItem = CurDesItem;
                item.TitleAttribute = TitleAttribute;
                ImgContentList.Add(item);
            }
        }

        /// <summary>
        /// 打乱选项
        /// </summary>
        public void ConfusionOptions()
        {
            // Puts the exercise back into answering state: ShowAnswer false, IsWorking true. Each
            // of the first DefaultNum items is reshuffled with its selection cleared.
            ShowAnswer = false;
            IsWorking = true;
            for (int i = 0; i < DefaultNum; i++)
            {
                ImgContentList[i].ConfusionOptions();
            }
        }

        /// <summary>
        /// 显示序列后 分词
        /// </summary>
        public void Split()
        {
            // Rebuilds each item's WordListBackup from its current title document. It must run
            // after editing and before ConfusionOptions.
            for (int i = 0; i < DefaultNum; i++)
            {
                ImgContentList[i].Split();
            }
        }

        /// <summary>
        /// 初始化字体格式
        /// </summary>
        protected override void InitField()
        {
            // Both styles are set before base.InitField runs. The content box is top-aligned, and
            // the title box is centred vertically.
            ContentTextStyle = new TextStyleModel()
            {
                TextVerticalAlignment = VerticalAlignment.Top,
                FontAlign = TextAlignment.Left,
                FontSize = 30,
                FontFamily = new FontFamily("微软雅黑")
            };

            TitleTextStyle = new TextStyleModel()
            {
                TextVerticalAlignment = VerticalAlignment.Center,
                FontAlign = TextAlignment.Left,
                FontFamily = new FontFamily("微软雅黑"),
                FontSize = 30
            };
            base.InitField();
        }

        /// <summary>
        /// 清空事件绑定
        /// </summary>
        public void Clear()
        {
            // The item list is set to null at the end, so the model can't be used again
            // afterwards. Init, Comment and the other loops would all dereference it.
            foreach (var item in ImgContentList)
            {
                item.Clear();
            }
            ImgContentList.Clear();
            ImgContentList = null;
        }
        #endregion

        #region 字段
        /// <summary>
        /// 备选词汇列表
        /// </summary>
        private ObservableCollection<MakeSentenceItem> _imgContentList = new ObservableCollection<MakeSentenceItem>();
        /// <summary>
        /// 显示方向
        /// </summary>
        private Enum.TeachingTemplateEnum.TemplateType _displayMode = Enum.TeachingTemplateEnum.TemplateType.TextImage;
        /// <summary>
        /// 是否为编辑模式
        /// </summary>
        private bool _isEditedMode = true;
        /// <summary>
        /// 是否为播放模式
        /// </summary>
        private bool _isPlayMode;
        /// <summary>
        /// 解释内容是否为空
        /// </summary>
        private bool _hasInterpretation;
        /// <summary>
        /// 默认选项数目
        /// </summary>
        private int _defaultNum;
        /// <summary>
        /// 显示答案
        /// </summary>
        private bool _showAnswer;
        /// <summary>
        /// 编辑中状态
        /// </summary>
        private bool _isWorking;
        /// <summary>
        /// 字体属性是否可修改
        /// </summary>
        private bool _textFontIsEnable;
        /// <summary>
        /// 媒体文件
        /// </summary>
        private string _media = "";

        #endregion

    }
    #endregion

    #region 子属性
    /// <summary>
    /// 连词成句：子
    /// </summary>
    public class MakeSentenceItem : ImageContentViewModel
    {
        #region 属性
        /// <summary>
        /// 在主视图中描述
        /// </summary>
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
        /// 选择是否正确
        /// </summary>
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
                Notify("IsRight");
            }
        }
        /// <summary>
        /// 是否可以删除 已选项区域是否添加了词汇 供后退方法Delete去判断是否可以做删除
        /// </summary>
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
                if (_canDelete != value)
                {
                    _canDelete = value;
                    Notify("CanDelete");
                }
            }
        }
        /// <summary>
        /// 选项中显示的词汇
        /// </summary>
        public ObservableCollection<WordItem> WordList
        {
            get
            {
                return _wordList;
            }
            set
            {
                if (_wordList != value)
                {
                    _wordList = value;
                    Notify("WordList");
                }
            }
        }
        /// <summary>
        /// 已选择的选项词汇
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<WordItem> WordListSelect
        {
            get
            {
                return _wordListSelect;
            }
            set
            {
                if (_wordListSelect != value)
                {
                    _wordListSelect = value;
                    Notify("WordListSelect");
                }
            }
        }
        /// <summary>
        /// 选项备份
        /// </summary>
        public ObservableCollection<WordItem> WordListBackup = new ObservableCollection<WordItem>();
        #endregion

        /// <summary>
        /// 分隔符字体属性
        /// </summary>
        public FontStyleAttribute TitleAttribute { get; set; }


        #region 构造方法
        public MakeSentenceItem()
            : base()
        {
            // The handler is attached only to the collection created by the field initializer.
            // Assigning a new WordListSelect does not move it.
            WordListSelect.CollectionChanged += SelectOptions_CollectionChanged;
        }

        /// <summary>
        /// 已选择的选项发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectOptions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // CanDelete tracks whether the selection holds at least one word, and it enables the
            // back command in the view.
            if (WordListSelect.Count > 0)
            {
                CanDelete = true;
            }
            else
            {
                CanDelete = false;
            }
            //修改选中的item内容
            var str = string.Join(" ", WordListSelect.Select(a => a.Word));
            ContentDocument.Blocks.Clear();
            ContentDocument.Blocks.Add(InitParagraphBinding("ContentTextStyle", str));
            if (TitleAttribute!=null)
            {
                ContentDocument.FontSize = TitleAttribute.FontSize;
            }
            //修改选项内容
            foreach (var item in WordList)
            {
                // Each displayed word's IsSelected reflects whether the selection contains it.
                // This handler iterates WordList, so WordList must be non-null whenever the
                // selection changes.
                item.IsSelected = WordListSelect.Contains(item);
            }
        }

        /// <summary>
        /// 初始化控件样式 方案待议
        /// </summary>
        public void Init()
        {
            // Resets both documents to a single empty paragraph bound to their style.
            TitleDocument1.Blocks.Clear();
            TitleDocument1.Blocks.Add(InitParagraphBinding("TitleTextStyle", ""));
            ContentDocument.Blocks.Clear();
            ContentDocument.Blocks.Add(InitParagraphBinding("ContentTextStyle", ""));
        }

        /// <summary>
        /// 初始化样式
        /// </summary>
        protected override void InitField()
        {
            TitleTextStyle = new TextStyleModel()
            {
                TextVerticalAlignment = VerticalAlignment.Center,
                FontAlign = TextAlignment.Center,
                FontFamily = new FontFamily("微软雅黑"),
                FontSize = 24
            };

            ContentTextStyle = new TextStyleModel()
            {
                TextVerticalAlignment = VerticalAlignment.Center,
                FontAlign = TextAlignment.Center,
                FontFamily = new FontFamily("微软雅黑"),
                FontSize = 24
            };
            // The title document is created after base.InitField with one empty paragraph bound to
            // TitleTextStyle. Split and BindFontSize read it later.
            base.InitField();
            TitleDocument1 = new FlowDocument();
            TitleDocument1.LineHeight = 1;//改变行间距
            TitleDocument1.Blocks.Add(InitParagraphBinding("TitleTextStyle", ""));
        }
        #endregion

        #region 方法

        /// <summary>
        /// 添加词汇
        /// </summary>
        /// <param name="word"></param>
        public void AddWord(string word)
        {
            // Surrounding whitespace is trimmed, and a segment that is empty after trimming adds
            // no word.
            word = word.Trim();
            if (string.IsNullOrEmpty(word))
            {
                return;
            }
            WordItem item = new WordItem();
            // Index is the word's position in the backup, so backup order is the correct sentence
            // order used by Comment and GetAnswer.
            item.Index = WordListBackup.Count;
            // Links the word to this item so that CheckCommand can find the owning item's
            // selection.
            item.IndexParent = Index;
            item.Word = word;
            WordListBackup.Add(item);
        }

        /// <summary>
        /// 打乱选项
        /// </summary>
        public void ConfusionOptions()
        {
            // The selection is cleared before WordList, so the change handler still finds a
            // non-null WordList when it marks words as unselected.
            WordListSelect.Clear();
            WordList.Clear();
            Random rm = new Random();
            int index;
            foreach (var item in WordListBackup)
            {
                // Inserting each word at a random position from 0 to Count gives a random order.
                // For example, with A, B, C: A goes at 0, B at Next(2), then C at Next(3).
                index = rm.Next(WordList.Count + 1);
                WordList.Insert(index, item);
            }
            // A new Random is created on every call and seeded from the clock. The pause keeps the
            // next item in the model's loop from getting an identical seed and the same order.
            System.Threading.Thread.Sleep(20);
        }

        /// <summary>
        /// 判断
        /// </summary>
        public void Comment()
        {
            bool isRight = false;
            // The answer is right only when the selection is non-empty, has used every word, and
            // matches the backup word by word in order. An empty item is never right.
            if (WordListSelect.Count > 0 && WordList.Count == WordListSelect.Count)
            {
                isRight = true;
                for (int i = 0; i < WordListSelect.Count; i++)
                {
                    // Words are compared by text, not by identity. For example, with "the cat saw
                    // the dog", swapping the two "the" items still counts as right.
                    if (WordListSelect[i].Word != WordListBackup[i].Word)
                    {
                        isRight = false;
                        break;
                    }
                }
            }

            //设置当前子项的IsRight属性
            IsRight = isRight;
        }

        /// <summary>
        /// 显示正确答案
        /// </summary>
        public void GetAnswer()
        {
            // The correct order is added one word at a time, so the change handler rewrites the
            // content document after each Add.
            WordListSelect.Clear();
            foreach (var item in WordListBackup)
            {
                WordListSelect.Add(item);
            }
        }

        #endregion

        #region 后退事件
        /// <summary>
        /// 后退
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<object> DeleteCommand
        {
            get
            {
                return new DelegateCommand<object>((obj) =>
                {
                    // Removes the most recently chosen word and does nothing when the selection is
                    // empty. The change handler then updates CanDelete and the display.
                    if (WordListSelect.Count>0)
                    {
                        WordListSelect.RemoveAt(WordListSelect.Count - 1);
                    }
                });
            }
        }
        #endregion

        #region 分词
        public void Split()
        {
            // Starts from an empty backup, so repeated calls never add words twice.
            WordListBackup.Clear();
            //树干
            FlowDocument Trunk = TitleDocument1;
            // Works on a copy of the title document, parsed back from its saved XAML.
            string xaml = XamlWriter.Save(Trunk);
            var inlines = (XamlReader.Parse(xaml) as FlowDocument);
            //树枝
            string tempStr = "";
            //含有空格的 对将要分隔的字符串 含有空格的需要将空格作为分隔符
            for (int i = 0; i < inlines.Blocks.Count; i++)
            {
                Paragraph p = inlines.Blocks.ToList()[i] as Paragraph;
                if (p != null)
                {
                    for (int j = 0; j < p.Inlines.Count; j++)
                    {
                        //叶子
                        Inline inline = p.Inlines.ToList()[j];
                        // Only a direct InlineUIContainer child of a paragraph, which is what
                        // InsertSep adds, ends a word. For example, "I"[sep]"am"[sep]"fine" yields
                        // I, am, fine, and text without separators stays one word.
                        if (inline is InlineUIContainer)
                        {
                            if (!string.IsNullOrEmpty(tempStr))
                            {
                                AddWord(tempStr);
                            }
                            tempStr = "";
                        }
                        else
                        {
                            // tempStr is not reset at paragraph boundaries. The last text of one
                            // paragraph therefore joins the first text of the next into one word.
                            tempStr += new TextRange(inline.ContentStart, inline.ContentEnd).Text;
                        }
                    }
                }
            }
            // Flushes the text after the last separator as the final word.
            if (!string.IsNullOrEmpty(tempStr))
            {
                AddWord(tempStr);
            }
        }
        #endregion


        /// <summary>
        /// 绑定exer界面下的字体
        /// </summary>
        public void BindFontSize()
        {
            //树干
            FlowDocument Trunk = TitleDocument1;
            // Every top-level separator container in the title paragraphs gets a new SepControl
            // whose DataContext is the item's TitleAttribute. Model.Init calls this on loaded
            // items so that their separators follow the shared font.
            for (int i = 0; i < Trunk.Blocks.Count; i++)
            {
                Paragraph p = Trunk.Blocks.ToList()[i] as Paragraph;
                if (p != null)
                {
                    for (int j = p.Inlines.Count-1; j >=0; j--)
                    {
                        //叶子
                        Inline inline = p.Inlines.ToList()[j];
                        if (inline is InlineUIContainer)
                        {
                            SepControl ce = new SepControl();
                            ce.DataContext = TitleAttribute;
                            (inline as InlineUIContainer).Child = ce;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {
            // Order matters: WordListSelect is cleared while WordList is still non-null, because
            // the change handler iterates WordList. After the collections are set to null, the
            // item can't be used again.
            WordListBackup.Clear();
            WordList.Clear();
            WordListSelect.Clear();
            WordListBackup = null;
            WordList = null;
            WordListSelect = null;
        }

        #region 序列化相关附加属性
        /// <summary>
        /// 备选编号
        /// </summary>
        int _index = 0;
        /// <summary>
        /// 判断是否错误
        /// </summary>
        bool _isRight = false;
        /// <summary>
        /// 判断是否能后退
        /// </summary>
        bool _canDelete = false;
        /// <summary>
        /// 选项中显示的词汇
        /// </summary>
        ObservableCollection<WordItem> _wordList = new ObservableCollection<WordItem>();
        /// <summary>
        /// 已选择的选项词汇
        /// </summary>
        ObservableCollection<WordItem> _wordListSelect = new ObservableCollection<WordItem>();
        #endregion

        #region 重写  从基类中移入失活的变量_titleDocument
        /// <summary>
        /// 用于分词的标题文档
        /// </summary>
        [XmlIgnore]
        public FlowDocument TitleDocument1
        {
            get
            {
                return _titleDocument1;
            }
            set
            {
                _titleDocument1 = value;
                Notify("TitleDocument1");
            }
        }

        [XmlElement]
        public string TitleDocumentString1
        {
            get
            {
                // The title document is persisted through this string form, since TitleDocument1
                // itself is excluded from XML.
                return SaveFlowDocument(_titleDocument1);
            }
            set
            {
                // An empty value keeps the current document. If parsing returns null, the current
                // document is kept as well. A notification is raised in every case.
                if (!string.IsNullOrEmpty(value))
                {
                    TitleDocument1 = Common.XamlContentReader.ParseFlowDocument(value) ?? TitleDocument1;
                }
                Notify("TitleDocument1");
            }
        }
        /// <summary>
        /// 记录属性变量
        /// </summary>
        FlowDocument _titleDocument1 = null;
        #endregion
    }
    #endregion

    #region 词汇项次
    /// <summary>
    /// 词汇项次
    /// </summary>
    public class WordItem : ObservableObject
    {
        /// <summary>
        /// 在总体 子过程描述
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 父过程 的 编号
        /// </summary>
        public int IndexParent { get; set; }

        #region 标题 列表值 是否选中 视图层
        /// <summary>
        /// Word text is what Comment compares and what the content document displays. Index and
        /// IndexParent are assigned in AddWord.
        /// </summary>
        string _word;
        /// <summary>
        /// 词汇
        /// </summary>
        [XmlElement]
        public string Word
        {
            get
            {
                return _word;
            }
            set
            {
                _word = value;
                Notify("Word");
            }
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        bool _isSelected = false;
        /// <summary>
        /// 是否选中
        /// </summary>
        [XmlElement]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                Notify("IsSelected");
            }
        }

        #endregion
    }

    #endregion

    #region 文本样式修改
    /// <summary>
    /// 文本样式修改
    /// </summary>
    [XmlInclude(typeof(MakeSentenceModel))]
    [XmlType("FontStyleAttribute")]
    public class FontStyleAttribute : ObservableObject
    {
        /// <summary>
        /// Used as the shared DataContext of separator controls, so any change notification reaches
        /// all of them at once.
        /// </summary>
        string _fontType = "";

        public string FontType
        {
            get
            {
                return _fontType;
            }
            set
            {
                if (_fontType != value)
                {
                    _fontType = value;
                    Notify("FontType");
                }
            }
        }

        int _fontSize=0;
        public int FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                if (_fontSize != value)
                {
                    _fontSize = value;
                    Notify("FontSize");
                }
            }
        }


        Color _fontColor=Colors.Black;
        /// <summary>
        /// The Color value is excluded from XML. FontColorString carries the colour instead.
        /// </summary>
        [XmlIgnore]
        public Color FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                if (_fontColor != value)
                {
                    _fontColor = value;
                    Notify("FontColor");
                    // FontColorBrush is computed from _fontColor, so it must be notified together
                    // with FontColor.
                    Notify("FontColorBrush");
                }
            }
        }

        public string FontColorString
        {
            get
            {
                // Color.ToString gives the #AARRGGBB form, which ColorConverter reads back in the
                // setter.
                return FontColor.ToString();
            }
            set
            {
                // An empty string leaves the colour unchanged. Text that ColorConverter cannot
                // read makes the setter throw.
                if (!string.IsNullOrEmpty(value))
                {
                    FontColor = (Color)ColorConverter.ConvertFromString(value);
                }
            }
        }

        public System.Windows.Media.Brush fontColorBrush;
        /// <summary>
        /// 转换颜色
        /// </summary>
        [XmlIgnore]
        public Brush FontColorBrush
        {
            get
            {
                // A new brush is built on every read from the current colour, so bindings pick up
                // changes after the FontColorBrush notification.
                return new SolidColorBrush(_fontColor);
            }
        }
    }

    #endregion
}
