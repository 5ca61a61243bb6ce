/*
 * Runs one matching-line test question in two modes, editing and preview, and connects WPF events
 * (through DelegateCommand properties) to a ConnectorManager that owns the draggable link points.
 * The Loaded, TargetUpdated and size-change commands rebuild the LineConnector endpoints inside
 * the grid named "connectorGrid" (CreateConnector) or move their margins (UpdateConnector). The
 * option buttons' commands record each option's two anchor points in apList, keyed by the button
 * text and measured against answerGrid. In edit mode the manager's Notify event reaches
 * ConnectPropertyAnswer, which draws gray guide lines on answerGrid and writes Model.RightAnswer.
 * In preview, the 判断/答案 button judges the links against RightAnswer or draws the stored answer.
 * The shared state is apList, answerGrid, UG, currentDisplayMode and isLoad, and the handlers
 * depend on that state being filled in the order layout raises them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel
{
    /// <summary>
    /// Every command getter below expects its Grid argument to have this view model as DataContext,
    /// and most also expect that grid to contain elements named "answerButton" or "connectorGrid".
    /// </summary>
    public class LineItemViewModel
    {
        #region Properties

        /// <summary>
        /// 连线工具管理
        /// </summary>
        private ConnectorManager connectorManager;

        /// <summary>
        /// 回显答案布局
        /// </summary>
        private Grid answerGrid;

        /// <summary>
        /// 当前显示模式
        /// </summary>
        private LineItemDisplayMode currentDisplayMode;

        /// <summary>
        /// 记录项
        /// </summary>
        public string XML;

        /// <summary>
        /// Set by the first LoadedItemCommand. Once set, later Loaded events are ignored while the
        /// question is in preview, so a preview keeps its connectors and links.
        /// </summary>
        private bool isLoad = false;

        /// <summary>
        /// Holds the last connector grid that CreateConnector filled, so Dispose can empty it.
        /// </summary>
        private UniformGrid UG;

        /// <summary>
        /// 当前选项集
        /// </summary>
        public Dictionary<string, AnswerPosition> Aplist
        {
            // Returns the live dictionary, so callers see the positions recorded by the button
            // commands and any changes they make reach ConnectPropertyAnswer.
            get { return apList; }
        }

        /// <summary>
        /// Set to a default question by the parameterless constructor, or to the loaded question by
        /// the other one. Every command reads its mode, layout and answers from it.
        /// </summary>
        public LineItem Model
        {
            get;
            set;
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Loaded as a BitmapImage by CheckItem and QuestionComment to show a judgement. It is a
        /// relative path, so it resolves against the base of the loading context.
        /// </summary>
        private string rightImagePath = "../../TestQuestions/Images/right.png";

        private string wrongImagePath = "../../TestQuestions/Images/wrong.png";

        /// <summary>
        /// Indexed with DefaultRows - 1 by CreateConnector and UpdateConnector, so DefaultRows must
        /// be 1 to 8 (0 is handled separately). Only 3, 4 or 5 rows give a non-zero value. Example,
        /// 2 columns horizontal with 3 rows: (209 / 2 - 13) * 2 = 183 px margin.
        /// </summary>
        private double[] HTextCode = { 0, 0, 209, 209, 209, 0, 0, 0 }; //左右模式四到八选连线点间隔

        /// <summary>
        /// Used only for the margins of the middle column's two connectors in the horizontal
        /// three-column layout, paired with HTextCode for the outer ones.
        /// </summary>
        private double[] H2TextCode = { 0, 0, 228, 228, 228, 0, 0, 0 }; //左右模式四到八选判断点间隔

        /// <summary>
        /// Picture counterpart of HTextCode, chosen when the column the connector belongs to shows
        /// media rather than text.
        /// </summary>
        private double[] HPictureCode = { 0, 0, 149, 149, 149, 0, 0, 0 };//左右模式四到八选连线点间隔

        private double[] H2PictureCode = { 0, 0, 168, 168, 168, 0, 0, 0 };//左右模式四到八选判断点间隔

        /// <summary>
        /// Vertical-layout table, read the same way as the horizontal ones. In two-column mode it
        /// feeds a top or bottom margin instead of a left or right one.
        /// </summary>
        private double[] VTextCode = { 0, 0, 110, 110, 110, 0, 0, 0 };//上下模式四到八选连线点间隔

        private double[] V2TextCode = { 0, 0, 129, 129, 129, 0, 0, 0 };//上下模式四到八选判断点间隔

        private double[] VPictureCode = { 0, 0, 110, 110, 110, 0, 0, 0 };//上下模式四到八选连线点间隔

        private double[] V2PictureCode = { 0, 0, 129, 129, 129, 0, 0, 0 };//上下模式四到八选判断点间隔


        /// <summary>
        /// 选项位置
        /// </summary>
        private Dictionary<string, AnswerPosition> apList = new Dictionary<string, AnswerPosition>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Wires both manager events before the model exists. The handlers return early until a
        /// model is assigned, because they read Model.IsEditedMode. InitDefaultMode then gives the
        /// new question a four-option, two-column, text-to-text layout.
        /// </summary>
        public LineItemViewModel()
        {
            connectorManager = new ConnectorManager();
            connectorManager.Notify += new Action<string, string, bool, bool>(ConnectPropertyAnswer);
            connectorManager.Notify2 += new Action(InitAnswer);
            Model = new LineItem();
            InitDefaultMode(Model);
            return;
        }

        /// <summary>
        /// Drops the recorded option positions, the connectors placed in UG, and the manager and
        /// answer-grid references. Any command run after this fails on the null manager.
        /// </summary>
        public void Dispose()
        {
            if (apList != null)
            {
                apList.Clear();
            }
            if (UG != null)
            {
                UG.Children.Clear();
                UG = null;
            }
            connectorManager = null;
            answerGrid = null;
        }

        /// <summary>
        /// Keeps the loaded question's settings, with no InitDefaultMode call. IsPlayMode is
        /// derived as the inverse of IsEditedMode before the model is stored.
        /// </summary>
        public LineItemViewModel(LineItem model)
        {
            connectorManager = new ConnectorManager();
            connectorManager.Notify += new Action<string, string, bool, bool>(ConnectPropertyAnswer);
            connectorManager.Notify2 += new Action(InitAnswer);
            model.IsPlayMode = !model.IsEditedMode;
            this.Model = model;
            return;
        }
        public void Clear()
        {
 
        }
        #endregion Constructors

        #region Commands

        /// <summary>
        /// A two-state button whose state is its own label. Under 判断, a press judges the links and
        /// relabels the button 答案. Under 答案, a press wipes the judgement and the user's links and
        /// draws the stored correct answer. A new command object is built each time the property is
        /// read.
        /// </summary>
        public DelegateCommand<Grid> CommentButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                        {
                            Style AnswerStyle = Application.Current.FindResource("DaAnButtonStyle") as Style;
                            Button answer_button = grid.FindName("answerButton") as Button;
                            if (answer_button.Content.ToString() == "判断")
                            {
                                answer_button.Content = "答案";
                                answer_button.Style = AnswerStyle;
                                LineItem data = (grid.DataContext as LineItemViewModel).Model;
                                QuestionComment(data);
                            } 
                            else if (answer_button.Content.ToString() == "答案")
                            {
                                LineItem data = (grid.DataContext as LineItemViewModel).Model;
                                data.JudgementBmp = null;
                                // Order matters: the manager is reset and the item marks cleared
                                // before ShowAnswer connects the correct pairs, so the user's
                                // links and the answer links do not mix.
                                connectorManager.Reset();
                                ResetItem(data);
                                ShowAnswer();
                            }
                        });
            }
        }
        /// <summary>
        /// Puts the question back to an unjudged state: the button returns to 判断, and the overall
        /// and per-item judgement marks and the manager's links are cleared.
        /// </summary>
        public DelegateCommand<Grid> RepeatButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    Style AnswerStyle = Application.Current.FindResource("PanDuanButtonStyle") as Style;
                    Button answer_button = grid.FindName("answerButton") as Button;
                    answer_button.Content = "判断";
                    answer_button.Style = AnswerStyle;
                    LineItem data = (grid.DataContext as LineItemViewModel).Model;
                    data.JudgementBmp = null;
                    connectorManager.Reset();
                    ResetItem(data);
                });
            }
        }

        /// <summary>
        /// Hides the interpretation grid that is passed in. InterpretationCloseButtonCommand shows
        /// it again.
        /// </summary>
        public DelegateCommand<Grid> InterpretationShowButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    grid.Visibility = Visibility.Hidden;
                });
            }
        }
        /// <summary>
        /// Same as the show command, but first posts a fixed message code through
        /// MessageQueueManage.
        /// </summary>
        public DelegateCommand<Grid> InterpretationEditButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    MessageQueueManage.MessageQueue("CJST-BC006");
                    grid.Visibility = Visibility.Hidden;
                });
            }
        }

        /// <summary>
        /// Switches the question between edit and preview. Leaving edit mode snapshots the question
        /// into XML, disables editing, resets links and arms the 判断 button. Entering edit mode
        /// empties XML and redraws the guide lines and the stored answer.
        /// </summary>
        public DelegateCommand<Grid> PreviewButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    LineItem data = (grid.DataContext as LineItemViewModel).Model;
                    // Per-item marks are cleared in both directions, before the mode flag changes.
                    ResetItem(data);
                    if (this.Model.IsEditedMode == true)
                    {
                            //从编辑模式切换到预览模式，记录项
                            XML = QuestionCreator.GetQuestionData(grid, QuestionsType.LineItem);
                            this.Model.IsEditedMode = false;
                            connectorManager.Reset();
                            Button answer_button = grid.FindName("answerButton") as Button;
                            answer_button.Content = "判断";
                            answer_button.Style = Application.Current.FindResource("PanDuanButtonStyle") as Style;
                    }
                    else
                    {
                            //从预览模式切换到编辑模式，清空记录项
                            XML = "";
                            // IsEditedMode must be true before the next calls. ClearPropertyAnswer
                            // returns at once in preview, and ShowAnswer would switch hit testing
                            // off again.
                            this.Model.IsEditedMode = true;
                            connectorManager.Reset();
                            ClearPropertyAnswer();
                            ShowAnswer();
                    }
                });
            }
        }
        public DelegateCommand<Grid> InterpretationCloseButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    grid.Visibility = Visibility.Visible;
                });
            }
        }
        /// <summary>
        /// Builds the connectors when the question grid loads. After the first load it does so
        /// again only in edit mode.
        /// </summary>
        public DelegateCommand<Grid> LoadedItemCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    if (isLoad && !this.Model.IsEditedMode)
                        return;
                    isLoad = true;
                    LineItem data = (grid.DataContext as LineItemViewModel).Model;
                    data.JudgementBmp = null;
                    // 当模式发生变化时，重新计算
                    if (data.DisplayMode != currentDisplayMode)
                    {
                        currentDisplayMode = data.DisplayMode;
                        connectorManager.Clear(false);
                    }
                    // 行列变化时，重新计算
                    else
                    {
                        connectorManager.Clear(true);
                    }
                    // The manager's Columns is set before CreateConnector adds the new connectors.
                    connectorManager.Columns = data.DefaultColumns;
                    CreateConnector(grid);
                });
            }
        }
        /// <summary>
        /// Rebuilds the connectors whenever the bound question data changes, always clearing the
        /// manager with false. A grid with no DataContext is skipped.
        /// </summary>
        public DelegateCommand<Grid> TargetUpdatedItemCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    if (grid.DataContext != null)
                    {
                        LineItem data = (grid.DataContext as LineItemViewModel).Model;
                        connectorManager.Clear(false);
                        connectorManager.Columns = data.DefaultColumns;
                        CreateConnector(grid);
                    }
                });
            }
        }
        /// <summary>
        /// After a resize, UpdateConnector moves the margins first (only three-column layouts
        /// depend on the container size). Then Update is called on each LineConnector so it redraws
        /// against the new layout.
        /// </summary>
        public DelegateCommand<Grid> UniformGridSizeChangedCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    UpdateConnector(grid);
                    UniformGrid connectorGrid = grid.FindName("connectorGrid") as UniformGrid;
                    foreach (object obj in connectorGrid.Children)
                    {
                        if (obj is LineConnector)
                        {
                            (obj as LineConnector).Update();
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Records the option button's anchor points once it is loaded, keyed by its Text, so
        /// ConnectPropertyAnswer can draw guide lines between options. Buttons with empty text are
        /// ignored, because the text is the key.
        /// </summary>
        public DelegateCommand<RadioImageTextButton> LoadedButtonCommand
        {
            get
            {
                return new DelegateCommand<RadioImageTextButton>((btn) =>
                    {
                        if (String.IsNullOrEmpty(btn.Text))
                            return;

                        // The first button to arrive supplies answerGrid from its Tag. All later
                        // positions are measured against that same grid.
                        if (answerGrid == null) answerGrid = btn.Tag as Grid;
                        double width = btn.ActualWidth;
                        double height = btn.ActualHeight;
                        Point p1 = btn.TranslatePoint(new Point(), answerGrid);
                        AnswerPosition ap = new AnswerPosition();
                        // Horizontal: P1 is 1 px left of the left edge and P2 is 1 px right of the
                        // right edge, both at mid-height. Button at (100, 50), sized 80x40: P1 =
                        // (99, 70), P2 = (181, 70). Vertical: P1 = (140, 49), P2 = (140, 91).
                        if (this.Model.DisplayOrientation == LineItemOrientation.Horizontal)
                        {
                            ap.P1 = new Point(p1.X - 1.0, p1.Y + height / 2);
                            ap.P2 = new Point(p1.X + width + 1.0, p1.Y + height / 2);
                        }
                        else if (this.Model.DisplayOrientation == LineItemOrientation.Vertical)
                        {
                            ap.P1 = new Point(p1.X + width / 2, p1.Y - 1.0);
                            ap.P2 = new Point(p1.X + width / 2, p1.Y + height + 1.0);
                        }
                        // An existing entry is replaced only when the button has a real size, so a
                        // zero-size layout pass cannot overwrite good coordinates. A new key is
                        // stored even at zero size.
                        if (apList.ContainsKey(btn.Text))
                        {
                            if (width != 0 && height != 0)
                            {
                                apList[btn.Text] = ap;
                            }
                        }
                        else
                        {
                            apList.Add(btn.Text, ap);
                        }
                        // When every cell of the rows-by-columns layout has reported, the stored
                        // guide lines are drawn. Two buttons with the same text share one key, so
                        // the count stays lower and this call is not reached from here.
                        int count = this.Model.DefaultRows * this.Model.DefaultColumns;
                        if (apList.Count == count)
                        {
                            //加载完成
                            InitPropertyAnswer();
                        }
                    });
            }
        }
        /// <summary>
        /// Same position capture as LoadedButtonCommand, run on resize, without the trigger that
        /// draws the guide lines.
        /// </summary>
        public DelegateCommand<RadioImageTextButton> SizeChangedButtonCommand
        {
            get
            {
                return new DelegateCommand<RadioImageTextButton>((btn) =>
                    {
                        if (String.IsNullOrEmpty(btn.Text))
                            return;
                        if (answerGrid == null) answerGrid = btn.Tag as Grid;
                        double width = btn.ActualWidth;
                        double height = btn.ActualHeight;
                        Point p1 = btn.TranslatePoint(new Point(), answerGrid);
                        AnswerPosition ap = new AnswerPosition();
                        if (this.Model.DisplayOrientation == LineItemOrientation.Horizontal)
                        {
                            ap.P1 = new Point(p1.X - 1.0, p1.Y + height / 2);
                            ap.P2 = new Point(p1.X + width + 1.0, p1.Y + height / 2);
                        }
                        else if (this.Model.DisplayOrientation == LineItemOrientation.Vertical)
                        {
                            ap.P1 = new Point(p1.X + width / 2, p1.Y - 1.0);
                            ap.P2 = new Point(p1.X + width / 2, p1.Y + height + 1.0);
                        }
                        if (apList.ContainsKey(btn.Text))
                        {
                            if (width != 0 && height != 0)
                            {
                                apList[btn.Text] = ap;
                            }
                        }
                        else
                        {
                            apList.Add(btn.Text, ap);
                        }
                    });
            }
        }
        /// <summary>
        /// Same position capture, run when the button's bound data changes, so a renamed option
        /// gets a key of its own.
        /// </summary>
        public DelegateCommand<RadioImageTextButton> TargetUpdatedButtonCommand
        {
            get
            {
                return new DelegateCommand<RadioImageTextButton>((btn) =>
                {
                    if (String.IsNullOrEmpty(btn.Text))
                        return;
                    if (answerGrid == null) answerGrid = btn.Tag as Grid;
                    double width = btn.ActualWidth;
                    double height = btn.ActualHeight;
                    Point p1 = btn.TranslatePoint(new Point(), answerGrid);
                    AnswerPosition ap = new AnswerPosition();
                    if (this.Model.DisplayOrientation == LineItemOrientation.Horizontal)
                    {
                        ap.P1 = new Point(p1.X - 1.0, p1.Y + height / 2);
                        ap.P2 = new Point(p1.X + width + 1.0, p1.Y + height / 2);
                    }
                    else if (this.Model.DisplayOrientation == LineItemOrientation.Vertical)
                    {
                        ap.P1 = new Point(p1.X + width / 2, p1.Y - 1.0);
                        ap.P2 = new Point(p1.X + width / 2, p1.Y + height + 1.0);
                    }
                    if (apList.ContainsKey(btn.Text))
                    {
                        if (width != 0 && height != 0)
                        {
                            apList[btn.Text] = ap;
                        }
                    }
                    else
                    {
                        apList.Add(btn.Text, ap);
                    }
                });
            }
        }

        #endregion Commands

        #region Methods

        /// <summary>
        /// Empties connectorGrid and refills it with 20x20 LineConnector controls, two per item for
        /// two columns or four per item for three. Each connector gets a tag that the manager,
        /// ShowAnswer and RightAnswer use to name it. Margins push each connector toward the option
        /// it belongs to. The text or picture width table is chosen by what that side displays.
        /// </summary>
        private void CreateConnector(Grid grid)
        {
            LineItem data = (grid.DataContext as LineItemViewModel).Model;
            UniformGrid connectorGrid = grid.FindName("connectorGrid") as UniformGrid;
            UG = connectorGrid;
            connectorGrid.Children.Clear();
            // Example: 4 rows and 2 columns give 4 * 1 * 2 = 8. With 3 columns the result is 16,
            // which equals the connectors built when Items.Count equals DefaultRows.
            connectorManager.MaxIndex = data.DefaultRows * (data.DefaultColumns - 1) * 2;

            if (data.DisplayOrientation == LineItemOrientation.Horizontal)
            {
                if (data.DefaultColumns == 2)
                {
                    int i = 0;
                    // Both margins are worked out once, before the loop. Example with 4 rows: text
                    // (209 / 2 - 13) * 2 = 183, picture (149 / 2 - 13) * 2 = 123.
                    double LabTextMargin = (data.DefaultRows == 0) ? 0 : ((HTextCode[data.DefaultRows - 1] / 2.0 - 13) * 2.0);
                    double LabPictureMargin = (data.DefaultRows == 0) ? 0 : ((HPictureCode[data.DefaultRows - 1] / 2.0 - 13) * 2.0);
                    // Children are appended in the order L1, R1, L2, R2, … The left connector
                    // takes a left margin and the right one a right margin, each sized by whether
                    // its own column shows text.
                    foreach (var item in data.Items)
                    {
                        LineConnector l1 = new LineConnector()
                        {
                            Height = 20,
                            Width = 20,
                            Orientation = "2",  //左列靠右
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                            Root = grid,
                            Tag = "L" + (i + 1),
                            manager = connectorManager
                        };
                        // HTextToText 或者 HTextToMedia 时
                        if (data.DisplayMode == LineItemDisplayMode.HTextToText || data.DisplayMode == LineItemDisplayMode.HTextToMedia)
                        {
                            l1.Margin = new Thickness(LabTextMargin, 0, 0, 0);
                        }
                        // HMediaToText 或者 LRPicture 时
                        else
                        {
                            l1.Margin = new Thickness(LabPictureMargin, 0, 0, 0);
                        }
                        connectorGrid.Children.Add(l1);

                        LineConnector l2 = new LineConnector()
                        {
                            Height= 20,
                            Width= 20,
                            Orientation = "1",  //右列靠左
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                            Root = grid,
                            Tag = "R" + (i + 1),
                            manager = connectorManager
                        };
                        // HTextToText 或者 HMediaToText 时
                        if (data.DisplayMode == LineItemDisplayMode.HTextToText || data.DisplayMode == LineItemDisplayMode.HMediaToText)
                        {
                            l2.Margin = new Thickness(0, 0, LabTextMargin, 0);
                        }
                        // HTextToMedia 或者 LRPicture 时
                        else
                        {
                            l2.Margin = new Thickness(0, 0, LabPictureMargin, 0);
                        }
                        connectorGrid.Children.Add(l2);
                        i++;
                    }
                }
                else if (data.DefaultColumns == 3)
                {
                    int i = 0;
                    // ActualWidth is 0 before the first layout pass, so these margins can start
                    // out wrong. UniformGridSizeChangedCommand computes them again through
                    // UpdateConnector with the real width.
                    double containerWidth = connectorGrid.ActualWidth;

                    // Example with width 1200 and 3 rows: Mid1 text = 300 - (200 + (104.5 - 3)) =
                    // -1.5, and Mid2 text = 300 - (114 - 3) = 189. Mid1 serves the outer
                    // connectors and Mid2 the two beside the middle column.
                    double Mid1LabTextMargin = (data.DefaultRows == 0) ? 0 : (containerWidth / 4.0 - (containerWidth / 6.0 + (HTextCode[data.DefaultRows - 1] / 2.0 - 3)));
                    double Mid2LabTextMargin = (data.DefaultRows == 0) ? 0 : (containerWidth / 4.0 - (H2TextCode[data.DefaultRows - 1] / 2.0 - 3));
                    double Mid1LabPictureMargin = (data.DefaultRows == 0) ? 0 : (containerWidth / 4.0 - (containerWidth / 6.0 + (HPictureCode[data.DefaultRows - 1] / 2.0 - 3)));
                    double Mid2LabPictureMargin = (data.DefaultRows == 0) ? 0 : (containerWidth / 4.0 - (H2PictureCode[data.DefaultRows - 1] / 2.0 - 3));

                    // Each item appends four children, in the order L, LM, RM, R. UpdateConnector
                    // relies on this when it walks the children in steps of four.
                    foreach (var item in data.Items)
                    {
                        LineConnector l1 = new LineConnector()
                        {
                            Height = 20,
                            Width = 20,
                            Orientation = "2",      //左三列中靠右
                            HorizontalAlignment = HorizontalAlignment.Right,
                            VerticalAlignment = VerticalAlignment.Center,
                            Root = grid,
                            Tag = "L" + (i + 1),
                            manager = connectorManager
                        };
                        // HTextToTextToText 或者 HTextToMediaToText 时
                        if (data.DisplayMode == LineItemDisplayMode.HTextToTextToText || data.DisplayMode == LineItemDisplayMode.HTextToMediaToText)
                        {
                            l1.Margin = new Thickness(0, 0, Mid1LabTextMargin, 0);
                        }
                        // HMediaToTextToMedia 或者 HRPicture 时
                        else
                        {
                            l1.Margin = new Thickness(0, 0, Mid1LabPictureMargin, 0);
                        }
                        connectorGrid.Children.Add(l1);

                        LineConnector l2 = new LineConnector()
                        {
                            Height = 20,
                            Width = 20,
                            Orientation = "1",      //中三列靠左
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            Root = grid,
                            Tag = "LM" + (i + 1),
                            manager = connectorManager
                        };
                        // HTextToTextToText 或者 HMediaToTextToMedia 时
                        if (data.DisplayMode == LineItemDisplayMode.HTextToTextToText || data.DisplayMode == LineItemDisplayMode.HMediaToTextToMedia)
                        {
                            l2.Margin = new Thickness(Mid2LabTextMargin, 0, 0, 0);
                        }
                        // HTextToMediaToText 或者 HRPicture 时
                        else
                        {
                            l2.Margin = new Thickness(Mid2LabPictureMargin, 0, 0, 0);
                        }
                        connectorGrid.Children.Add(l2);

                        LineConnector l3 = new LineConnector()
                        {
                            Height = 20,
                            Width = 20,
                            Orientation = "2",      //中三列靠右
                            HorizontalAlignment = HorizontalAlignment.Right,
                            VerticalAlignment = VerticalAlignment.Center,
                            Root = grid,
                            Tag = "RM" + (i + 1),
                            manager = connectorManager
                        };
                        // HTextToTextToText 或者 HMediaToTextToMedia 时
                        if (data.DisplayMode == LineItemDisplayMode.HTextToTextToText || data.DisplayMode == LineItemDisplayMode.HMediaToTextToMedia)
                        {
                            l3.Margin = new Thickness(0,0,Mid2LabTextMargin, 0);
                        }
                        // HTextToMediaToText 或者 HRPicture 时
                        else
                        {
                            l3.Margin = new Thickness(0, 0, Mid2LabPictureMargin, 0);
                        }
                        connectorGrid.Children.Add(l3);

                        LineConnector l4 = new LineConnector()
                        {
                            Height = 20,
                            Width = 20,
                            Orientation = "1",      //右三列靠左
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            Root = grid,
                            Tag = "R" + (i + 1),
                            manager = connectorManager
                        };
                        // HTextToTextToText 或者 HTextToMediaToText 时
                        if (data.DisplayMode == LineItemDisplayMode.HTextToTextToText || data.DisplayMode == LineItemDisplayMode.HTextToMediaToText)
                        {
                            l4.Margin = new Thickness(Mid1LabTextMargin, 0, 0, 0);
                        }
                        // HMediaToTextToMedia 或者 HRPicture 时
                        else
                        {
                            l4.Margin = new Thickness(Mid1LabPictureMargin, 0, 0, 0);
                        }
                        connectorGrid.Children.Add(l4);
                        i++;
                    }
                }
            }
            else
            {
                if (data.DefaultColumns == 2)
                {
                    int i = 0;
                    // Same formula as the horizontal case, but with the vertical tables. The
                    // margins go on the top connector's top and the bottom connector's bottom.
                    double LabTextMargin = (data.DefaultRows == 0) ? 0 : ((VTextCode[data.DefaultRows - 1] / 2.0 - 13) * 2.0);
                    double LabPictureMargin = (data.DefaultRows == 0) ? 0 : ((VPictureCode[data.DefaultRows - 1] / 2.0 - 13) * 2.0);
                    foreach ( var item in data.Items)
                    {
                        LineConnector l1 = new LineConnector()
                        {
                            Height = 20,
                            Width = 20,
                            Orientation = "4",      //上列靠下
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                            Root = grid,
                            Tag = "T" + (i + 1),
                            manager = connectorManager
                        };
                        // VTextToText 或者 VTextToMedia 时
                        if (data.DisplayMode == LineItemDisplayMode.VTextToText || data.DisplayMode == LineItemDisplayMode.VTextToMedia)
                        {
                            l1.Margin = new Thickness(0, LabTextMargin, 0, 0);
                        }
                        else
                        {
                            l1.Margin = new Thickness(0, LabPictureMargin, 0, 0);
                        }
                        // Top connectors are inserted at index i and bottom ones appended. For two
                        // items the list becomes T1, T2, B1, B2: all tops first, then all bottoms.
                        connectorGrid.Children.Insert(i, l1);

                        LineConnector l2 = new LineConnector()
                        {
                            Height = 20,
                            Width = 20,
                            Orientation = "3",      //下列靠上
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                            Root = grid,
                            Tag = "B" + (i + 1),
                            manager = connectorManager
                        };
                        // VTextToText 或者 VMediaToText 时
                        if (data.DisplayMode == LineItemDisplayMode.VTextToText || data.DisplayMode == LineItemDisplayMode.VMediaToText)
                        {
                            l2.Margin = new Thickness(0, 0, 0, LabTextMargin);
                        }
                        else
                        {
                            l2.Margin = new Thickness(0, 0, 0, LabPictureMargin);
                        }
                        connectorGrid.Children.Add(l2);
                        i++;
                    }
                }
                else if (data.DefaultColumns == 3)
                {
                    int i = 0;
                    // Like the horizontal width, ActualHeight can be 0 on the first build. Here
                    // the outer margin subtracts 13 instead of 3. Example with height 600 and 3
                    // rows: Mid1 text = 150 - (100 + (55 - 13)) = 8, Mid2 text = 150 - (64.5 - 3)
                    // = 88.5.
                    double containerHeight = connectorGrid.ActualHeight;
                    double Mid1LabTextMargin = (data.DefaultRows == 0) ? 0 : (containerHeight / 4.0 - (containerHeight / 6.0 + (VTextCode[data.DefaultRows-1]/2.0-13)));
                    double Mid2LabTextMargin = (data.DefaultRows == 0) ? 0 : (containerHeight / 4.0 - (V2TextCode[data.DefaultRows - 1] / 2.0 - 3));
                    double Mid1LabPictureMargin = (data.DefaultRows == 0) ? 0 : (containerHeight / 4.0 - (containerHeight / 6.0 + (VPictureCode[data.DefaultRows - 1] / 2.0 - 13)));
                    double Mid2LabPictureMargin = (data.DefaultRows == 0) ? 0 : (containerHeight / 4.0 - (V2PictureCode[data.DefaultRows - 1] / 2.0 - 3));
                    // k and i always have the same value. k positions the inserts, and i numbers
                    // the tags.
                    for( int k =0; k< data.Items.Count; k++)
                    {
                        { 
                            LineConnector l1 = new LineConnector()
                            {
                                Height = 20,
                                Width = 20,
                                Orientation = "4",      //上三列靠下
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Bottom,
                                Root = grid,
                                Tag = "T" + (i + 1),
                                manager = connectorManager
                            };
                            // VTextToTextToText 或者 VTextToMediaToText 时
                            if (data.DisplayMode == LineItemDisplayMode.VTextToTextToText || data.DisplayMode == LineItemDisplayMode.VTextToMediaToText)
                            {
                                l1.Margin = new Thickness(0, 0, 0, Mid1LabTextMargin);
                            }
                            else
                            {
                                l1.Margin = new Thickness(0, 0, 0, Mid1LabPictureMargin);
                            }
                            // At step k the list holds k each of T, TM, BM and B, grouped in that
                            // order. Inserting at k, 2k+1, 3k+2 and 4k+3 adds one to the end of
                            // each group. For two items the result is T1 T2 TM1 TM2 BM1 BM2 B1 B2.
                            connectorGrid.Children.Insert(k, l1);
                        }

                        {
                            LineConnector l1 = new LineConnector()
                            {
                                Height = 20,
                                Width = 20,
                                Orientation = "3",      //中列三靠上
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Top,
                                Root = grid,
                                Tag = "TM" + (i + 1),
                                manager = connectorManager
                            };
                            // VTextToTextToText 或者 VMediaToTextToMedia 时
                            if (data.DisplayMode == LineItemDisplayMode.VTextToTextToText || data.DisplayMode == LineItemDisplayMode.VMediaToTextToMedia)
                            {
                                l1.Margin = new Thickness(0, Mid2LabTextMargin, 0, 0);
                            }
                            else
                            {
                                l1.Margin = new Thickness(0, Mid2LabPictureMargin, 0, 0);
                            }
                            connectorGrid.Children.Insert(k*2+1, l1);
                        }

                        {
                            LineConnector l1 = new LineConnector()
                            {
                                Height = 20,
                                Width = 20,
                                Orientation = "4",      //中列三靠下
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Bottom,
                                Root = grid,
                                Tag = "BM" + (i + 1),
                                manager = connectorManager
                            };
                            // VTextToTextToText 或者 VMediaToTextToMedia 时
                            if (data.DisplayMode == LineItemDisplayMode.VTextToTextToText || data.DisplayMode == LineItemDisplayMode.VMediaToTextToMedia)
                            {
                                l1.Margin = new Thickness(0, 0, 0, Mid2LabTextMargin);
                            }
                            else
                            {
                                l1.Margin = new Thickness(0, 0, 0, Mid2LabPictureMargin);
                            }
                            connectorGrid.Children.Insert(k * 3+2, l1);
                        }
                        
                        {
                            LineConnector l1 = new LineConnector()
                            {
                                Height = 20,
                                Width = 20,
                                Orientation = "3",      //下三靠上
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Top,
                                Root = grid,
                                Tag = "B" + (i + 1),
                                manager = connectorManager
                            };
                            // VTextToTextToText 或者 VTextToMediaToText 时
                            if (data.DisplayMode == LineItemDisplayMode.VTextToTextToText || data.DisplayMode == LineItemDisplayMode.VTextToMediaToText)
                            {
                                l1.Margin = new Thickness(0, Mid1LabTextMargin, 0, 0);
                            }
                            else
                            {
                                l1.Margin = new Thickness(0, Mid1LabPictureMargin, 0, 0);
                            }
                            connectorGrid.Children.Insert(k * 4+3, l1);
                        }
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates only the size-dependent margins of the three-column layouts on the existing
        /// connectors. It assumes the child order that CreateConnector produced and that
        /// Items.Count has not changed since. Two-column margins do not depend on the container
        /// size, so they return straight away.
        /// </summary>
        private void UpdateConnector(Grid grid)
        {
            LineItem data = (grid.DataContext as LineItemViewModel).Model;
            UniformGrid connectorGrid = grid.FindName("connectorGrid") as UniformGrid;
            if (data.DisplayOrientation == LineItemOrientation.Horizontal)
            {
                if (data.DefaultColumns == 2)
                {
                    return;
                }
                else if (data.DefaultColumns == 3)
                {
                    double containerWidth = connectorGrid.ActualWidth;
                    double Mid1LabTextMargin = (data.DefaultRows == 0) ? 0 : (containerWidth / 4.0 - (containerWidth / 6.0 + (HTextCode[data.DefaultRows - 1] / 2.0 - 3)));
                    double Mid2LabTextMargin = (data.DefaultRows == 0) ? 0 : (containerWidth / 4.0 - (H2TextCode[data.DefaultRows - 1] / 2.0 - 3));
                    double Mid1LabPictureMargin = (data.DefaultRows == 0) ? 0 : (containerWidth / 4.0 - (containerWidth / 6.0 + (HPictureCode[data.DefaultRows - 1] / 2.0 - 3)));
                    double Mid2LabPictureMargin = (data.DefaultRows == 0) ? 0 : (containerWidth / 4.0 - (H2PictureCode[data.DefaultRows - 1] / 2.0 - 3));
                    // Horizontal children sit in groups of four (L, LM, RM, R), so item i starts
                    // at j = 4i.
                    for (int i = 0, j = 0; i < data.Items.Count; i++, j += 4)
                    {
                        LineConnector l1 = connectorGrid.Children[j] as LineConnector;
                        if (data.DisplayMode == LineItemDisplayMode.HTextToTextToText || data.DisplayMode == LineItemDisplayMode.HTextToMediaToText)
                        {
                            l1.Margin = new Thickness(0, 0, Mid1LabTextMargin, 0);
                        }
                        else
                        {
                            l1.Margin = new Thickness(0, 0, Mid1LabPictureMargin, 0);
                        }
                        LineConnector l2 = connectorGrid.Children[j + 1] as LineConnector;
                        if (data.DisplayMode == LineItemDisplayMode.HTextToTextToText || data.DisplayMode == LineItemDisplayMode.HMediaToTextToMedia)
                        {
                            l2.Margin = new Thickness(Mid2LabTextMargin, 0, 0, 0);
                        }
                        else
                        {
                            l2.Margin = new Thickness(Mid2LabPictureMargin, 0, 0, 0);
                        }
                        LineConnector l3 = connectorGrid.Children[j + 2] as LineConnector;
                        if (data.DisplayMode == LineItemDisplayMode.HTextToTextToText || data.DisplayMode == LineItemDisplayMode.HMediaToTextToMedia)
                        {
                            l3.Margin = new Thickness(0, 0, Mid2LabTextMargin, 0);
                        }
                        else
                        {
                            l3.Margin = new Thickness(0, 0, Mid2LabPictureMargin, 0);
                        }
                        // Only the fourth connector of a group is bounds-checked before it is
                        // read. The other three are indexed directly.
                        if ( j+3 < connectorGrid.Children.Count)
                        {
                            LineConnector l4 = connectorGrid.Children[j + 3] as LineConnector;
                            if (data.DisplayMode == LineItemDisplayMode.HTextToTextToText || data.DisplayMode == LineItemDisplayMode.HTextToMediaToText)
                            {
                                l4.Margin = new Thickness(Mid1LabTextMargin, 0, 0, 0);
                            }
                            else
                            {
                                l4.Margin = new Thickness(Mid1LabPictureMargin, 0, 0, 0);
                            }
                        }
                    }
                }
            }
            else
            {
                if (data.DefaultColumns == 2)
                {
                    return;
                }
                else if (data.DefaultColumns == 3)
                {
                    double containerHeight = connectorGrid.ActualHeight;
                    double Mid1LabTextMargin = (data.DefaultRows == 0) ? 0 : (containerHeight / 4.0 - (containerHeight / 6.0 + (VTextCode[data.DefaultRows - 1] / 2.0 - 13)));
                    double Mid2LabTextMargin = (data.DefaultRows == 0) ? 0 : (containerHeight / 4.0 - (V2TextCode[data.DefaultRows - 1] / 2.0 - 3));
                    double Mid1LabPictureMargin = (data.DefaultRows == 0) ? 0 : (containerHeight / 4.0 - (containerHeight / 6.0 + (VPictureCode[data.DefaultRows - 1] / 2.0 - 13)));
                    double Mid2LabPictureMargin = (data.DefaultRows == 0) ? 0 : (containerHeight / 4.0 - (V2PictureCode[data.DefaultRows - 1] / 2.0 - 3));
                    double count = data.Items.Count;
                    int len = data.Items.Count;
                    // Vertical children sit in four blocks of len (all T, all TM, all BM, all B),
                    // so item i's connectors are at i, i + len, i + 2len and i + 3len.
                    for (int i = 0; i < data.Items.Count; i++)
                    {
                        LineConnector l1 = connectorGrid.Children[i] as LineConnector;
                        if (data.DisplayMode == LineItemDisplayMode.VTextToTextToText || data.DisplayMode == LineItemDisplayMode.VTextToMediaToText)
                        {
                            l1.Margin = new Thickness(0,0,0,Mid1LabTextMargin);
                        }
                        else
                        {
                            l1.Margin = new Thickness(0, 0, 0,Mid1LabPictureMargin);
                        }
                        LineConnector l2 = connectorGrid.Children[i + len] as LineConnector;
                        if (data.DisplayMode == LineItemDisplayMode.VTextToTextToText || data.DisplayMode == LineItemDisplayMode.VMediaToTextToMedia)
                        {
                            l2.Margin = new Thickness(0,Mid2LabTextMargin, 0, 0);
                        }
                        else
                        {
                            l2.Margin = new Thickness(0, Mid2LabPictureMargin, 0, 0);
                        }
                        LineConnector l3 = connectorGrid.Children[i + len*2] as LineConnector;
                        if (data.DisplayMode == LineItemDisplayMode.VTextToTextToText || data.DisplayMode == LineItemDisplayMode.VMediaToTextToMedia)
                        {
                            l3.Margin = new Thickness(0,0,0, Mid2LabTextMargin);
                        }
                        else
                        {
                            l3.Margin = new Thickness(0, 0, 0, Mid2LabPictureMargin);
                        }
                        LineConnector l4 = connectorGrid.Children[i + len*3] as LineConnector;
                        if (data.DisplayMode == LineItemDisplayMode.VTextToTextToText || data.DisplayMode == LineItemDisplayMode.VTextToMediaToText)
                        {
                            l4.Margin = new Thickness(0, Mid1LabTextMargin, 0, 0);
                        }
                        else
                        {
                            l4.Margin = new Thickness(0,Mid1LabPictureMargin, 0, 0);
                        }
                    }
                }
            }
        }

        #region Answer Tag
        /// <summary>
        /// 显示答案
        /// </summary>
        /// <param name="data"></param>
        private void CheckItem(LineItem data)
        {
            // Reads the manager's Connectors in steps of 2 or 4 per item. With three columns only
            // the first and fourth connector of each step are tested. The first IsRight that is
            // false sets the wrong image and stops. An empty Items list gives the right image, and
            // other column counts leave JudgementBmp unchanged.
            if (data.DefaultColumns == 2)
            {
                for (int i = 0; i < data.Items.Count; i++)
                {
                    if (!connectorManager.Connectors[i * 2].IsRight || !connectorManager.Connectors[i * 2 + 1].IsRight)
                    {
                        data.JudgementBmp = new BitmapImage(new Uri(wrongImagePath, UriKind.RelativeOrAbsolute));
                        return;
                    }
                }
                data.JudgementBmp = new BitmapImage(new Uri(rightImagePath, UriKind.RelativeOrAbsolute));
            }
            else if (data.DefaultColumns == 3)
            {
                for (int i = 0; i < data.Items.Count; i++)
                {
                    if (!connectorManager.Connectors[i * 4].IsRight || !connectorManager.Connectors[i * 4 + 3].IsRight)
                    {
                        data.JudgementBmp = new BitmapImage(new Uri(wrongImagePath, UriKind.RelativeOrAbsolute));
                        return;
                    }
                }
                data.JudgementBmp = new BitmapImage(new Uri(rightImagePath, UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Clears the question's overall judgement image and every item's two images and left/right
        /// flags. The flags become null, unlike the false that ShowAnswer(LineItem) writes for an
        /// unmatched side.
        /// </summary>
        private void ResetItem(LineItem data)
        {
            data.JudgementBmp = null;
            foreach (Item item in data.Items)
            {
                item.JudgementBmp = null;
                item.JudgementBmp2 = null;
                item.IsLRight = null;
                item.IsRRight = null;
            }
        }

        /// <summary>
        /// Sets a fresh question's defaults: text-to-text layout, 4 options in 2 columns, an empty
        /// title and interpretation (enabled), and the title, option and interpretation fonts.
        /// </summary>
        public void InitDefaultMode(LineItem question)
        {
            question.DisplayMode = LineItemDisplayMode.HTextToText;
            question.DefaultNum = 4;
            question.DefaultColumns = 2;
            question.Title = "";
            question.HasInterpretation = true;
            question.Interpretation = "";
            question.TitleAttribute = new FontAttribute() { FontType = "黑体", FontSize = 24, FontColor = Colors.Black };
            question.OptionAttribute = new FontAttribute() { FontType = "宋体", FontSize = 20, FontColor = Colors.Black };
            question.InterpretationAttribute = new FontAttribute() { FontType = "宋体", FontSize = 30, FontColor = Colors.Black };
        }

        #endregion Answer Tag

        #region ShowAnswer

        /// <summary>
        /// Feeds the stored correct answer into the manager as expected pairs, then runs its
        /// judgement. An entry with no Third is one two-column pair. A three-column entry becomes
        /// two pairs through the middle column. Example: First "L2", Second "M3", Third "R1" gives
        /// HandleMatch("L2", "LM3") and HandleMatch("RM3", "R1").
        /// </summary>
        private void CommentResult(ObservableCollection<AnswerItem> answer)
        {
            foreach (AnswerItem ai in answer)
            {
                if (String.IsNullOrEmpty(ai.Third))
                {
                    //不是333模式
                    connectorManager.HandleMatch(ai.First, ai.Second);
                }
                else
                {
                    // The side is told by the letters in First. Tags with L or R use the
                    // horizontal middle tags LM/RM, and tags with T or B use TM/BM.
                    if (ai.First.Contains("L") || ai.First.Contains("R"))
                    {
                        //左右333模式
                        connectorManager.HandleMatch(ai.First, "L" + ai.Second);
                        connectorManager.HandleMatch("R" + ai.Second, ai.Third);
                    }
                    else if (ai.First.Contains("T") || ai.First.Contains("B"))
                    {
                        //上下333模式
                        connectorManager.HandleMatch(ai.First, "T" + ai.Second);
                        connectorManager.HandleMatch("B" + ai.Second, ai.Third);
                    }
                }
            }
            connectorManager.JudgementConnector();
        }

        /// <summary>
        /// Connects the connector pairs named in RightAnswer. Any tag the manager cannot find is
        /// skipped quietly. In three-column mode Second holds the middle tag without its side
        /// letter, for example "M3", so "L" + Second gives "LM3" and "R" + Second gives "RM3".
        /// </summary>
        private void ShowAnswer()
        {
            foreach (AnswerItem ai in Model.RightAnswer)
            {
                if (this.Model.DefaultColumns == 2)
                {
                    LineConnector lc1 = connectorManager.FindConnector(ai.First);
                    LineConnector lc2 = connectorManager.FindConnector(ai.Second);
                    if (lc1 != null && lc2 != null) lc1.Connect(lc2);
                }
                else if (this.Model.DefaultColumns == 3)
                {
                    // Horizontal is detected from either outer tag, so an entry with one side
                    // empty still links its other side, as long as both connectors are found.
                    if (ai.First.Contains("L") || ai.Third.Contains("R"))
                    {
                        //33左右模式
                        LineConnector lc1 = connectorManager.FindConnector(ai.First);
                        LineConnector lc2 = connectorManager.FindConnector("L" + ai.Second);
                        if (lc1 != null && lc2 != null) lc1.Connect(lc2);
                        LineConnector lc3 = connectorManager.FindConnector("R" + ai.Second);
                        LineConnector lc4 = connectorManager.FindConnector(ai.Third);
                        if (lc3 != null && lc4 != null) lc3.Connect(lc4);
                    }
                    else if (ai.First.Contains("T") || ai.Third.Contains("B"))
                    {
                        //33上下模式
                        LineConnector lc1 = connectorManager.FindConnector(ai.First);
                        LineConnector lc2 = connectorManager.FindConnector("T" + ai.Second);
                        if (lc1 != null && lc2 != null) lc1.Connect(lc2);
                        LineConnector lc3 = connectorManager.FindConnector("B" + ai.Second);
                        LineConnector lc4 = connectorManager.FindConnector(ai.Third);
                        if (lc3 != null && lc4 != null) lc3.Connect(lc4);
                    }
                }
            }
            //预览时禁用Canvas事件
            if (!this.Model.IsEditedMode) connectorManager.SetHitTestVisible(false);
        }

        // 判断
        private void QuestionComment(LineItem data)
        {
            // Judges only when RightAnswer is complete according to CheckAnswer; otherwise a
            // message box asks the user to go back and set the answer. When the manager reports
            // any matches, per-item marks replace the overall image. With no matches the wrong
            // image is shown.
            if (CheckAnswer(data))
            {
                    CommentResult(data.RightAnswer);
                    if (connectorManager.Matchs.Count > 0)
                    {
                        ShowAnswer(data);
                        data.JudgementBmp = null;
                    }
                    else
                    {
                        data.JudgementBmp = new BitmapImage(new Uri(wrongImagePath, UriKind.RelativeOrAbsolute));
                    }

            }
            else
            {
                LocalMessageBoxShow.Show("答案设置错误", "答案设置错误，请返回编辑页面重新设置答案！");
            }
        }


        
        /// <summary>
        /// 显示答案判对错
        /// </summary>
        /// <param name="data"></param>
        private void ShowAnswer(LineItem data)
        {

            // Pairs AnswerTag[i] with Items[i] by index, so Items must be at least as long as
            // AnswerTag. For each side, the first match whose ends include the tag gives its
            // Matched flag. No such match counts as false.
            for (int i = 0; i < data.AnswerTag.Count; i++)
            {
                var targetTag = data.AnswerTag[i];
                var result = connectorManager.Matchs.FirstOrDefault(y => (y.M1 == targetTag.First || y.M2 == targetTag.First));
                data.Items[i].IsLRight = result==null?false:result.Matched;

                var result2 = connectorManager.Matchs.FirstOrDefault(y => (y.M1 == targetTag.Third || y.M2 == targetTag.Third));
                data.Items[i].IsRRight = result2 == null ? false : result2.Matched;
            }

        }

        #endregion ShowAnswer

        #region Property Answer

        /// <summary>
        /// Handler for the manager's Notify2. It redraws the stored answer links, and only in edit
        /// mode.
        /// </summary>
        private void InitAnswer()
        {
            if (!this.Model.IsEditedMode) return;
            ShowAnswer();
        }

        /// <summary>
        /// Runs once all option positions are known. It clears answerGrid completely and adds a
        /// guide line for every current match again. Because isOnlyProperty is left false, each
        /// call also writes the pair back into RightAnswer.
        /// </summary>
        private void InitPropertyAnswer()
        {
            if (!this.Model.IsEditedMode) return;
            if (answerGrid != null) answerGrid.Children.Clear();
            foreach (ConnectorManager.MatchPair mp in connectorManager.Matchs)
            {
                ConnectPropertyAnswer(mp.M1, mp.M2, true);
            }
        }

        /// <summary>
        /// Same steps as InitPropertyAnswer. PreviewButtonCommand calls it after returning to edit
        /// mode, to rebuild the guide lines from the manager's matches.
        /// </summary>
        public void ClearPropertyAnswer()
        {
            if (!this.Model.IsEditedMode) return;
            if (answerGrid != null) answerGrid.Children.Clear();
            foreach (ConnectorManager.MatchPair mp in connectorManager.Matchs)
            {
                ConnectPropertyAnswer(mp.M1, mp.M2, true);
            }
        }

        /// <summary>
        /// 添加答案显示线
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <param name="isAdd"></param>
        private void ConnectPropertyAnswer(string s1, string s2, bool isAdd, bool isOnlyProperty = false)
        {
            if (!this.Model.IsEditedMode) return;
            if (isAdd)
            {
                // Before any option has reported a position, nothing is drawn and RightAnswer is
                // left untouched. The same holds below whenever a tag has no recorded position.
                if (apList.Count == 0) return;
                // The line is named s1 + s2, for example "L2LM3". That name is how duplicates are
                // found, and how a later removal with the same argument order finds the line.
                Line l = new Line() { Name = s1 + s2, Stroke = new SolidColorBrush(Colors.Gray) };
                string name = "";
                // A middle tag such as "LM3" splits into its side letter "L" and the key "M3", so
                // middle buttons are looked up by the tag minus its first letter. An L/T side uses
                // the option's P1 (its near edge) and an R/B side uses P2.
                if (s1.Contains("M"))
                {
                    string M = s1.Substring(0, 1);
                    string MXY = s1.Substring(1);
                    name = MXY;
                    if (!apList.ContainsKey(MXY)) return;
                    AnswerPosition ap = apList[MXY];
                    if (M.Contains("L") || M.Contains("T"))
                    {
                        l.X1 = ap.P1.X;
                        l.Y1 = ap.P1.Y;
                    }
                    else if (M.Contains("R") || M.Contains("B"))
                    {
                        l.X1 = ap.P2.X;
                        l.Y1 = ap.P2.Y;
                    }
                }
                else
                {
                    // A plain outer tag is itself the apList key. Left/top options start at P2,
                    // the edge facing the middle, and right/bottom options at P1. Example: s1
                    // "L2", s2 "LM3" draws from apList["L2"].P2 to apList["M3"].P1.
                    if (!apList.ContainsKey(s1)) return;
                    AnswerPosition ap = apList[s1];
                    if (s1.Contains("L") || s1.Contains("T"))
                    {
                        l.X1 = ap.P2.X;
                        l.Y1 = ap.P2.Y;
                    }
                    else if (s1.Contains("R") || s1.Contains("B"))
                    {
                        l.X1 = ap.P1.X;
                        l.Y1 = ap.P1.Y;
                    }
                }
                if (s2.Contains("M"))
                {
                    string M = s2.Substring(0, 1);
                    string MXY = s2.Substring(1);
                    name = MXY;
                    if (!apList.ContainsKey(MXY)) return;
                    AnswerPosition ap = apList[MXY];
                    if (M.Contains("L") || M.Contains("T"))
                    {
                        l.X2 = ap.P1.X;
                        l.Y2 = ap.P1.Y;
                    }
                    else if (M.Contains("R") || M.Contains("B"))
                    {
                        l.X2 = ap.P2.X;
                        l.Y2 = ap.P2.Y;
                    }
                }
                else
                {
                    if (!apList.ContainsKey(s2)) return;
                    AnswerPosition ap = apList[s2];
                    if (s2.Contains("L") || s2.Contains("T"))
                    {
                        l.X2 = ap.P2.X;
                        l.Y2 = ap.P2.Y;
                    }
                    else if (s2.Contains("R") || s2.Contains("B"))
                    {
                        l.X2 = ap.P1.X;
                        l.Y2 = ap.P1.Y;
                    }
                }
                if (answerGrid != null)
                {
                    bool exist = false;
                    // Searches answerGrid from the end for a line with the same name, so redrawing
                    // an existing link does not stack a second copy.
                    for (int i = answerGrid.Children.Count - 1; i >= 0; i--)
                    {
                        Line li = answerGrid.Children[i] as Line;
                        if (li != null)
                        {
                            if (li.Name == l.Name)
                            {
                                exist = true;
                                break;
                            }
                        }
                    }
                    if (!exist)
                    {
                        answerGrid.Children.Add(l);
                    }
                }
                if (!isOnlyProperty)
                {
                    // No middle tag means a two-column pair. The entry already holding s1 is
                    // reused or a new one is created, and the left/top tag always goes in First.
                    // Example: s1 "R3", s2 "L1" stores First "L1", Second "R3".
                    if (String.IsNullOrEmpty(name))
                    {
                        AnswerItem obj = FindAnswerItem(s1);
                        if (obj == null)
                        {
                            obj = new AnswerItem();
                            this.Model.RightAnswer.Add(obj);
                        }
                        if (s1.Contains("L") || s1.Contains("T"))
                        {
                            obj.First = s1;
                            obj.Second = s2;
                        }
                        else
                        {
                            obj.First = s2;
                            obj.Second = s1;
                        }
                    }
                    else
                    {
                        // For three columns the entry is keyed by the middle key, for example
                        // "M3", and Second stores that key. The outer tag goes to First when it is
                        // left/top and to Third otherwise, so both halves of a three-column answer
                        // end up in one entry.
                        AnswerItem obj = FindAnswerItem(name);
                        if (obj == null)
                        {
                            obj = new AnswerItem();
                            this.Model.RightAnswer.Add(obj);
                        }
                        if (s1.Contains("M"))
                        {
                            obj.Second = s1.Substring(1);
                            if (s2.Contains("L") || s2.Contains("T"))
                            {
                                obj.First = s2;
                            }
                            else
                            {
                                obj.Third = s2;
                            }
                        }
                        else if (s2.Contains("M"))
                        {
                            obj.Second = s2.Substring(1);
                            if (s1.Contains("L") || s1.Contains("T"))
                            {
                                obj.First = s1;
                            }
                            else
                            {
                                obj.Third = s1;
                            }
                        }
                    }
                }
            }
            else
            {
                // Removal searches for the name s1 + s2 in the same order. A line added as "L2LM3"
                // is only removed by a call with s1 "L2" and s2 "LM3".
                if (answerGrid != null)
                {
                    string name = s1 + s2;
                    for (int i = answerGrid.Children.Count - 1; i >= 0; i--)
                    {
                        Line li = answerGrid.Children[i] as Line;
                        if (li != null)
                        {
                            if (li.Name == name)
                            {
                                answerGrid.Children.Remove(li);
                                break;
                            }
                        }
                    }
                }
                if (!isOnlyProperty)
                {
                    // Clears the slot of the middle's entry that holds the outer tag. Once both
                    // First and Third are empty, the entry is removed from RightAnswer.
                    if (s1.Contains("M") && FindAnswerItem(s1.Substring(1)) != null)
                    {
                        AnswerItem obj = FindAnswerItem(s1.Substring(1));
                        if (obj.First == s2)
                        {
                            obj.First = "";
                        }
                        else if (obj.Third == s2)
                        {
                            obj.Third = "";
                        }
                        if (obj.First == "" && obj.Third == "")
                        {
                            this.Model.RightAnswer.Remove(obj);
                        }
                    }
                    if (s2.Contains("M") && FindAnswerItem(s2.Substring(1)) != null)
                    {
                        AnswerItem obj = FindAnswerItem(s2.Substring(1));
                        if (obj.First == s1)
                        {
                            obj.First = "";
                        }
                        else if (obj.Third == s1)
                        {
                            obj.Third = "";
                        }
                        if (obj.First == "" && obj.Third == "")
                        {
                            this.Model.RightAnswer.Remove(obj);
                        }
                    }
                    // For a two-column link, the entry containing s1 is removed as a whole.
                    if (!s1.Contains("M") && !s2.Contains("M"))
                    {
                        AnswerItem obj = FindAnswerItem(s1);
                        this.Model.RightAnswer.Remove(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search returning the first answer entry that holds the tag in First, Second or
        /// Third, or null. A middle key such as "M3" matches through Second.
        /// </summary>
        private AnswerItem FindAnswerItem(string tag)
        {
            foreach (AnswerItem ai in this.Model.RightAnswer)
            {
                if (ai.First == tag || ai.Second == tag || ai.Third == tag)
                {
                    return ai;
                }
            }
            return null;
        }

        /// <summary>
        /// Accepts the answer only if there is one entry per item. In three-column mode every entry
        /// must also have both outer tags. Any other column count passes without checks.
        /// </summary>
        private bool CheckAnswer(LineItem data)
        {
            if (data.DefaultColumns == 2)
            {
                if (data.RightAnswer.Count != data.Items.Count) return false;
            }
            else if (data.DefaultColumns == 3)
            {
                if (data.RightAnswer.Count != data.Items.Count) return false;
                foreach (AnswerItem ai in data.RightAnswer)
                {
                    if (String.IsNullOrEmpty(ai.First) || String.IsNullOrEmpty(ai.Third))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion Property Answer
        #endregion Methods
    }
}
