/*
 * Code-behind for a WPF user control showing a tree of ten numbered leaves, each with a "font"
 * side and a "back" side switched by storyboards looked up in the control's resources. Mouse
 * handlers in the XAML call the per-leaf methods here: clicking one side starts the storyboard
 * toward the other, and while not in play mode it records the chosen side in the matching stateN
 * flag. Changing IsPlayMode runs IsPlayModeChangedCallBack, which either turns every leaf to its
 * font side or replays the recorded flags. Clicking a leaf's grid or focusing its TextBox raises a
 * bubbling routed event carrying the leaf number, and SelectBox keeps the TextBox involved. The
 * leaf text, leaf font view models, MainScale and TreeNums are dependency properties that this
 * code-behind only stores, apart from MainScale, which is passed on when a text box is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.TreeControl
{
    /// <summary>
    /// TreeControl.xaml 的交互逻辑
    /// </summary>
    public partial class TreeControl : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML, which creates the named elements (TB1–TB10,
        /// notice4–notice10) and the storyboard resources that every handler below relies on.
        /// Nothing here may touch them before this call.
        /// </summary>
        public TreeControl()
        {
            this.InitializeComponent();
        }

        #region 点击叶子显示编辑框
        /// <summary>
        /// Number of the leaf passed in the most recent RaiseSelectLeafEvent call. It starts at -1,
        /// which matches no leaf number, so the first click on any leaf always raises SelectLeaf.
        /// It is never reset, so the suppression holds until a different leaf is clicked.
        /// </summary>
        private int _leaf=-1;
        #endregion

        //选择编辑框
        public TextBox SelectBox { get; set; }

        #region 字号1——10的状态
        /// <summary>
        /// The ten stateN flags record, per leaf, the side chosen while editing: true after a back
        /// click (or initially), false after a font click. Click handlers change them only when
        /// IsPlayMode is false. ReturnToEditMode reads them to restore each leaf when play mode
        /// ends.
        /// </summary>
        private bool state1 = true;
        private bool state2 = true;
        private bool state3 = true;
        private bool state4 = true;
        private bool state5 = true;
        private bool state6 = true;
        private bool state7 = true;
        private bool state8 = true;
        private bool state9 = true;
        private bool state10 = true;
        #endregion

        #region 依赖属性
        /// <summary>
        /// 是否为播放模式
        /// </summary>
        public bool IsPlayMode
        {
            // Defaults to false. WPF invokes IsPlayModeChangedCallBack only when the effective
            // value actually changes, so setting true twice in a row runs SetAllFont once.
            get { return (bool)GetValue(IsPlayModeProperty); }
            set { SetValue(IsPlayModeProperty, value); }
        }
        /// <summary>
        /// 是否为播放模式属性
        /// </summary>
        public static readonly DependencyProperty IsPlayModeProperty =
            DependencyProperty.Register("IsPlayMode", typeof(bool), typeof(TreeControl)
            , new PropertyMetadata(false, new PropertyChangedCallback(IsPlayModeChangedCallBack)));



        /// <summary>
        /// 叶子内容
        /// </summary>
        public string LeafContent01
        {
            // LeafContent01–LeafContent10 are plain string holders with a null default and no
            // change callback. The code-behind never reads them, so any display of them depends on
            // bindings outside this file.
            get { return (string)GetValue(LeafContent01Property); }
            set { SetValue(LeafContent01Property, value); }
        }
        public string LeafContent02
        {
            get { return (string)GetValue(LeafContent02Property); }
            set { SetValue(LeafContent02Property, value); }
        }
        public string LeafContent03
        {
            get { return (string)GetValue(LeafContent03Property); }
            set { SetValue(LeafContent03Property, value); }
        }
        public string LeafContent04
        {
            get { return (string)GetValue(LeafContent04Property); }
            set { SetValue(LeafContent04Property, value); }
        }
        public string LeafContent05
        {
            get { return (string)GetValue(LeafContent05Property); }
            set { SetValue(LeafContent05Property, value); }
        }
        public string LeafContent06
        {
            get { return (string)GetValue(LeafContent06Property); }
            set { SetValue(LeafContent06Property, value); }
        }
        public string LeafContent07
        {
            get { return (string)GetValue(LeafContent07Property); }
            set { SetValue(LeafContent07Property, value); }
        }
        public string LeafContent08
        {
            get { return (string)GetValue(LeafContent08Property); }
            set { SetValue(LeafContent08Property, value); }
        }
        public string LeafContent09
        {
            get { return (string)GetValue(LeafContent09Property); }
            set { SetValue(LeafContent09Property, value); }
        }
        public string LeafContent10
        {
            get { return (string)GetValue(LeafContent10Property); }
            set { SetValue(LeafContent10Property, value); }
        }
        /// <summary>
        /// The registered name must stay equal to the wrapper property name ("LeafContent01") for
        /// XAML and bindings to resolve it. Bindings call SetValue directly, so logic added to the
        /// wrapper's setter would be skipped.
        /// </summary>
        public static readonly DependencyProperty LeafContent01Property =
            DependencyProperty.Register("LeafContent01", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafContent02Property =
            DependencyProperty.Register("LeafContent02", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafContent03Property =
            DependencyProperty.Register("LeafContent03", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafContent04Property =
            DependencyProperty.Register("LeafContent04", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafContent05Property =
            DependencyProperty.Register("LeafContent05", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafContent06Property =
            DependencyProperty.Register("LeafContent06", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafContent07Property =
            DependencyProperty.Register("LeafContent07", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafContent08Property =
            DependencyProperty.Register("LeafContent08", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafContent09Property =
            DependencyProperty.Register("LeafContent09", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafContent10Property =
            DependencyProperty.Register("LeafContent10", typeof(string), typeof(TreeControl)
            , new PropertyMetadata());


        /// <summary>
        /// 叶子字体
        /// </summary>
        public KnowledgeTreeLeafContentViewModel LeafFont01
        {
            // LeafFont01–LeafFont10 hold one KnowledgeTreeLeafContentViewModel per leaf, default
            // null. Like the content properties they have no callback and are not read in this
            // code-behind.
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont01Property); }
            set { SetValue(LeafFont01Property, value); }
        }
        public KnowledgeTreeLeafContentViewModel LeafFont02
        {
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont02Property); }
            set { SetValue(LeafFont02Property, value); }
        }
        public KnowledgeTreeLeafContentViewModel LeafFont03
        {
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont03Property); }
            set { SetValue(LeafFont03Property, value); }
        }
        public KnowledgeTreeLeafContentViewModel LeafFont04
        {
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont04Property); }
            set { SetValue(LeafFont04Property, value); }
        }
        public KnowledgeTreeLeafContentViewModel LeafFont05
        {
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont05Property); }
            set { SetValue(LeafFont05Property, value); }
        }
        public KnowledgeTreeLeafContentViewModel LeafFont06
        {
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont06Property); }
            set { SetValue(LeafFont06Property, value); }
        }
        public KnowledgeTreeLeafContentViewModel LeafFont07
        {
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont07Property); }
            set { SetValue(LeafFont07Property, value); }
        }
        public KnowledgeTreeLeafContentViewModel LeafFont08
        {
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont08Property); }
            set { SetValue(LeafFont08Property, value); }
        }
        public KnowledgeTreeLeafContentViewModel LeafFont09
        {
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont09Property); }
            set { SetValue(LeafFont09Property, value); }
        }
        public KnowledgeTreeLeafContentViewModel LeafFont10
        {
            get { return (KnowledgeTreeLeafContentViewModel)GetValue(LeafFont10Property); }
            set { SetValue(LeafFont10Property, value); }
        }
        /// <summary>
        /// Registered without a default value, so each LeafFontNN reads as null until something
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty LeafFont01Property =
            DependencyProperty.Register("LeafFont01", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafFont02Property =
            DependencyProperty.Register("LeafFont02", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafFont03Property =
            DependencyProperty.Register("LeafFont03", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafFont04Property =
            DependencyProperty.Register("LeafFont04", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafFont05Property =
            DependencyProperty.Register("LeafFont05", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafFont06Property =
            DependencyProperty.Register("LeafFont06", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafFont07Property =
            DependencyProperty.Register("LeafFont07", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafFont08Property =
            DependencyProperty.Register("LeafFont08", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafFont09Property =
            DependencyProperty.Register("LeafFont09", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());
        public static readonly DependencyProperty LeafFont10Property =
            DependencyProperty.Register("LeafFont10", typeof(KnowledgeTreeLeafContentViewModel), typeof(TreeControl)
            , new PropertyMetadata());



        /// <summary>
        /// 主界面比例
        /// </summary>
        public double MainScale
        {
            // Default 0.0. Its current value is passed unchanged to TextBoxUtils.SetControlScale
            // each time a text box hooked to TB2_PreviewMouseDown is pressed, so it should be set
            // before the user starts clicking boxes.
            get { return (double)GetValue(MainScaleProperty); }
            set { SetValue(MainScaleProperty, value); }
        }
        /// <summary>
        /// 编辑框比例属性
        /// </summary>
        public static readonly DependencyProperty MainScaleProperty =
            DependencyProperty.Register("MainScale", typeof(double), typeof(TreeControl)
            , new PropertyMetadata(0.0));
        
        #endregion

        #region 路由事件

        /// <summary>
        /// 文本编辑路由事件
        /// </summary>
        public static readonly RoutedEvent SelectTextBoxEvent = EventManager.RegisterRoutedEvent
            ("SelectTextBox", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TreeControl));
        /// <summary>
        /// CLR wrapper over the bubbling SelectTextBox routed event, so any ancestor element can
        /// also listen with AddHandler without holding a reference to this control.
        /// </summary>
        public event RoutedEventHandler SelectTextBox
        {
            add { AddHandler(SelectTextBoxEvent, value); }
            remove { RemoveHandler(SelectTextBoxEvent, value); }
        }
        /// <summary>
        /// The leaf number (1–10) is boxed and passed as the event's source object rather than an
        /// element, so handlers read it from the args' Source. Unlike SelectLeaf, this event is
        /// raised on every call with no repeat check.
        /// </summary>
        private void RaiseSelectTextBoxEvent(int str)
        {
            RoutedEventArgs args = new RoutedEventArgs(SelectTextBoxEvent, str);
            RaiseEvent(args);
        }

        /// <summary>
        /// 叶子编辑路由事件
        /// </summary>
        public static readonly RoutedEvent SelectLeafEvent = EventManager.RegisterRoutedEvent
            ("SelectLeaf", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TreeControl));
        public event RoutedEventHandler SelectLeaf
        {
            add { AddHandler(SelectLeafEvent, value); }
            remove { RemoveHandler(SelectLeafEvent, value); }
        }
        /// <summary>
        /// Raises SelectLeaf only when the leaf differs from the previous call. Example: clicking
        /// leaves 3, 3, 5, 3 raises the event for 3, then 5, then 3. The second click on 3 only
        /// updates nothing, because _leaf is already 3.
        /// </summary>
        private void RaiseSelectLeafEvent(int str)
        {
            //判断是否是上次选中的节点，是的话不再触发方法
            if (_leaf == str)
                return;
            else
               _leaf= str;
            // As with SelectTextBox, the leaf number travels as the boxed source object of the
            // args. RaiseEvent runs the handlers synchronously before this method returns.
            RoutedEventArgs args = new RoutedEventArgs(SelectLeafEvent, str);
            RaiseEvent(args);
        }
        #endregion


        #region 图形的开始和结束
        /// <summary>
        /// Click on leaf 10's font side starts the turn to its back side. In edit mode state10
        /// becomes false. In play mode the flag keeps its value, so the flip is only visual and
        /// ReturnToEditMode later restores the side chosen while editing.
        /// </summary>
        private void font10_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Example: with IsPlayMode true and state10 true, the expression yields state10
            // (true), so nothing is recorded. With IsPlayMode false it yields false.
            state10 = IsPlayMode ? state10 : false;
            // FindResource searches this control and its ancestors and throws when the key is
            // missing. The null check therefore only skips the Begin call when the key maps to
            // something that is not a Storyboard.
            Storyboard s = FindResource("Font10ToBack10") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Mirror of the font handler: starts Back10ToFont10 and, only in edit mode, records
        /// state10 = true.
        /// </summary>
        private void back10_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state10 = IsPlayMode ? state10 : true;
            Storyboard s = FindResource("Back10ToFont10") as Storyboard;
            if (s != null)
                s.Begin();
        }

        #region 叶子节点10
        /// <summary>
        /// SelectLeaf is raised before SelectBox is updated. Because RaiseEvent runs handlers
        /// synchronously, SelectLeaf handlers still see the previously selected box in SelectBox.
        /// </summary>
        private void grid10_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(10);
            SelectBox = TB10;
        }
        /// <summary>
        /// The order is reversed from the grid click: SelectBox is set first, so SelectTextBox
        /// handlers already see TB10 when they run.
        /// </summary>
        private void TB10_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB10;
            RaiseSelectTextBoxEvent(10);
        }
        #endregion
        /// <summary>
        /// Makes notice10 visible. This code-behind never collapses it again, and only leaves 4
        /// through 10 have such a handler.
        /// </summary>
        private void none10_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            notice10.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leaf 9 counterpart of back10: records state9 = true only in edit mode, then starts
        /// Back9ToFont9.
        /// </summary>
        private void back9_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state9 = IsPlayMode ? state9 : true;
            Storyboard s = FindResource("Back9ToFont9") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Leaf 9 counterpart of font10: records state9 = false only in edit mode, then starts
        /// Font9ToBack9.
        /// </summary>
        private void font9_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state9 = IsPlayMode ? state9 : false;
            Storyboard s = FindResource("Font9ToBack9") as Storyboard;
            if (s != null)
                s.Begin();
        }
        #region 叶子节点9
        /// <summary>
        /// Same ordering as grid10: SelectLeaf handlers run before SelectBox switches to TB9.
        /// </summary>
        private void grid9_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(9);
            SelectBox = TB9;
        }
        /// <summary>
        /// Shows notice9. Nothing here hides it again.
        /// </summary>
        private void none9_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            notice9.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// SelectBox becomes TB9 before SelectTextBox is raised with 9.
        /// </summary>
        private void TB9_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB9;
            RaiseSelectTextBoxEvent(9);
        }
        #endregion

        /// <summary>
        /// Edit mode only: state8 = true, so a later return from play mode plays Back8ToFont8Now
        /// for this leaf.
        /// </summary>
        private void back8_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state8 = IsPlayMode ? state8 : true;
            Storyboard s = FindResource("Back8ToFont8") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Edit mode only: state8 = false, so a later return from play mode plays Font8ToBack8Now.
        /// </summary>
        private void font8_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state8 = IsPlayMode ? state8 : false;
            Storyboard s = FindResource("Font8ToBack8") as Storyboard;
            if (s != null)
                s.Begin();
        }
        #region 叶子节点8
        /// <summary>
        /// Raises SelectLeaf(8) unless leaf 8 was the last leaf reported, then selects TB8 either
        /// way.
        /// </summary>
        private void grid8_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(8);
            SelectBox = TB8;
        }

        /// <summary>
        /// Shows notice8. Nothing here hides it again.
        /// </summary>
        private void none8_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            notice8.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Focusing TB8 always raises SelectTextBox, even when TB8 is already SelectBox.
        /// </summary>
        private void TB8_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB8;
            RaiseSelectTextBoxEvent(8);
        }
        #endregion

        /// <summary>
        /// Leaf 7: edit-mode click on the back side records true and starts Back7ToFont7.
        /// </summary>
        private void back7_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state7 = IsPlayMode ? state7 : true;
            Storyboard s = FindResource("Back7ToFont7") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Leaf 7: edit-mode click on the font side records false and starts Font7ToBack7.
        /// </summary>
        private void font7_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state7 = IsPlayMode ? state7 : false;
            Storyboard s = FindResource("Font7ToBack7") as Storyboard;
            if (s != null)
                s.Begin();
        }
        #region 叶子节点7
        /// <summary>
        /// SelectBox is updated even when the repeat check suppresses SelectLeaf.
        /// </summary>
        private void grid7_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(7);
            SelectBox = TB7;
        }

        private void none7_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            notice7.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// SelectTextBox is raised with 7 after SelectBox becomes TB7.
        /// </summary>
        private void TB7_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB7;
            RaiseSelectTextBoxEvent(7);
        }
        #endregion

        /// <summary>
        /// Leaf 6 back click. In play mode only the animation runs and state6 is left alone.
        /// </summary>
        private void back6_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state6 = IsPlayMode ? state6 : true;
            Storyboard s = FindResource("Back6ToFont6") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Leaf 6 font click. In play mode only the animation runs and state6 is left alone.
        /// </summary>
        private void font6_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state6 = IsPlayMode ? state6 : false;
            Storyboard s = FindResource("Font6ToBack6") as Storyboard;
            if (s != null)
                s.Begin();
        }
        #region 叶子节点6
        /// <summary>
        /// SelectLeaf(6) is raised before SelectBox switches to TB6.
        /// </summary>
        private void grid6_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(6);
            SelectBox = TB6;
        }

        private void none6_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            notice6.Visibility = Visibility.Visible;
        }

        private void TB6_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB6;
            RaiseSelectTextBoxEvent(6);
        }
        #endregion

        /// <summary>
        /// Leaf 5 back click. state5 changes only when IsPlayMode is false.
        /// </summary>
        private void back5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state5 = IsPlayMode ? state5 : true;
            Storyboard s = FindResource("Back5ToFont5") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Leaf 5 font click. state5 changes only when IsPlayMode is false.
        /// </summary>
        private void font5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state5 = IsPlayMode ? state5 : false;
            Storyboard s = FindResource("Font5ToBack5") as Storyboard;
            if (s != null)
                s.Begin();
        }
        #region 叶子节点5
        private void grid5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(5);
            SelectBox = TB5;
        }

        private void none5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            notice5.Visibility = Visibility.Visible;
        }

        private void TB5_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB5;
            RaiseSelectTextBoxEvent(5);
        }
        #endregion

        /// <summary>
        /// Leaf 4 back click. The edit-mode flag is what ReturnToEditMode reads.
        /// </summary>
        private void back4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state4 = IsPlayMode ? state4 : true;
            Storyboard s = FindResource("Back4ToFont4") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Leaf 4 font click. The edit-mode flag is what ReturnToEditMode reads.
        /// </summary>
        private void font4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state4 = IsPlayMode ? state4 : false;
            Storyboard s = FindResource("Font4ToBack4") as Storyboard;
            if (s != null)
                s.Begin();
        }
        #region 叶子节点4
        private void grid4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(4);
            SelectBox = TB4;
        }

        private void none4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            notice4.Visibility = Visibility.Visible;
        }

        private void TB4_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB4;
            RaiseSelectTextBoxEvent(4);
        }
        #endregion

        /// <summary>
        /// Leaf 3 back click. Leaves 1–3 have no notice handler, only the flip and selection
        /// handlers.
        /// </summary>
        private void back3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state3 = IsPlayMode ? state3 : true;
            Storyboard s = FindResource("Back3ToFont3") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Leaf 3 font click. Records false only outside play mode.
        /// </summary>
        private void font3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state3 = IsPlayMode ? state3 : false;
            Storyboard s = FindResource("Font3ToBack3") as Storyboard;
            if (s != null)
                s.Begin();
        }
        #region 叶子节点3
        /// <summary>
        /// SelectLeaf(3) is raised before SelectBox becomes TB3.
        /// </summary>
        private void grid3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(3);
            SelectBox = TB3;
        }

        private void TB3_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB3;
            RaiseSelectTextBoxEvent(3);
        }
        #endregion

        /// <summary>
        /// Leaf 2 back click. Records true only outside play mode.
        /// </summary>
        private void back2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state2 = IsPlayMode ? state2 : true;
            Storyboard s = FindResource("Back2ToFont2") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Leaf 2 font click. Records false only outside play mode.
        /// </summary>
        private void font2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state2 = IsPlayMode ? state2 : false;
            Storyboard s = FindResource("Font2ToBack2") as Storyboard;
            if (s != null)
                s.Begin();
        }
        #region 叶子节点2
        private void grid2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(2);
            SelectBox = TB2;
        }

        /// <summary>
        /// SelectBox becomes TB2 before SelectTextBox(2) is raised.
        /// </summary>
        private void TB2_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB2;
            RaiseSelectTextBoxEvent(2);
        }
        #endregion

        /// <summary>
        /// Leaf 1 back click. Records true only outside play mode, then starts Back1ToFont1.
        /// </summary>
        private void back1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state1 = IsPlayMode ? state1 : true;
            Storyboard s = FindResource("Back1ToFont1") as Storyboard;
            if (s != null)
                s.Begin();
        }

        /// <summary>
        /// Leaf 1 font click. Records false only outside play mode, then starts Font1ToBack1.
        /// </summary>
        private void font1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            state1 = IsPlayMode ? state1 : false;
            Storyboard s = FindResource("Font1ToBack1") as Storyboard;
            if (s != null)
                s.Begin();
        }
        #region 叶子节点1
        /// <summary>
        /// Leaf 1 selection. Its repeat check shares _leaf with every other leaf.
        /// </summary>
        private void grid1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseSelectLeafEvent(1);
            SelectBox = TB1;
        }

        /// <summary>
        /// SelectBox becomes TB1 before SelectTextBox(1) is raised.
        /// </summary>
        private void TB1_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectBox = TB1;
            RaiseSelectTextBoxEvent(1);
        } 
        #endregion

        #endregion
        /// <summary>
        /// 改变播放模式调用方法
        /// </summary>
        private static void IsPlayModeChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by all instances, so the instance comes from d,
            // the control whose IsPlayMode changed.
            TreeControl treeControl = d as TreeControl;
            // true → play mode: SetAllFont. false → edit mode: ReturnToEditMode.
            if (((bool)e.NewValue) == true)
            {
                // SetAllFont starts the ten BackNToFontNNow storyboards, one per leaf, and does
                // not touch any stateN flag, so the edit-time sides survive play mode.
                treeControl.SetAllFont();
            }
            else
            {
                // Replays each leaf's recorded side so the tree looks as it did before play mode
                // began.
                treeControl.ReturnToEditMode();

            }

        }

        /// <summary>
        /// 播放模式下统一变为字体
        /// </summary>
        private void SetAllFont()
        {
            (FindResource("Back1ToFont1Now") as Storyboard).Begin();
            (FindResource("Back2ToFont2Now") as Storyboard).Begin();
            (FindResource("Back3ToFont3Now") as Storyboard).Begin();
            (FindResource("Back4ToFont4Now") as Storyboard).Begin();
            (FindResource("Back5ToFont5Now") as Storyboard).Begin();
            (FindResource("Back6ToFont6Now") as Storyboard).Begin();
            (FindResource("Back7ToFont7Now") as Storyboard).Begin();
            (FindResource("Back8ToFont8Now") as Storyboard).Begin();
            (FindResource("Back9ToFont9Now") as Storyboard).Begin();
            (FindResource("Back10ToFont10Now") as Storyboard).Begin();
        }

        /// <summary>
        /// 编辑模式下按照保存的状态成变化
        /// </summary>
        private void ReturnToEditMode()
        {
            #region 叶子1
            // Example: if leaf 1's font side was last clicked while editing, state1 is false and
            // Font1ToBack1Now runs. Otherwise Back1ToFont1Now runs, which is also the result for a
            // leaf never clicked, because the flags start true.
            if (state1)
            {
                (FindResource("Back1ToFont1Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font1ToBack1Now") as Storyboard).Begin();
            }
            #endregion

            #region 叶子2
            // Leaf 2 follows the same rule as leaf 1: true plays the BackToFont storyboard, false
            // the FontToBack one.
            if (state2)
            {
                (FindResource("Back2ToFont2Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font2ToBack2Now") as Storyboard).Begin();
            }
            #endregion
            #region 叶子3
            // Leaf 3 follows the same true/false rule.
            if (state3)
            {
                (FindResource("Back3ToFont3Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font3ToBack3Now") as Storyboard).Begin();
            }
            #endregion
            #region 叶子4
            // Leaf 4 follows the same true/false rule.
            if (state4)
            {
                (FindResource("Back4ToFont4Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font4ToBack4Now") as Storyboard).Begin();
            }
            #endregion
            #region 叶子5
            // Leaf 5 follows the same true/false rule.
            if (state5)
            {
                (FindResource("Back5ToFont5Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font5ToBack5Now") as Storyboard).Begin();
            }
            #endregion
            #region 叶子6
            // Leaf 6 follows the same true/false rule.
            if (state6)
            {
                (FindResource("Back6ToFont6Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font6ToBack6Now") as Storyboard).Begin();
            }
            #endregion
            #region 叶子7
            // Leaf 7 follows the same true/false rule.
            if (state7)
            {
                (FindResource("Back7ToFont7Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font7ToBack7Now") as Storyboard).Begin();
            }
            #endregion
            #region 叶子8
            // Leaf 8 follows the same true/false rule.
            if (state8)
            {
                (FindResource("Back8ToFont8Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font8ToBack8Now") as Storyboard).Begin();
            }
            #endregion
            #region 叶子9
            // Leaf 9 follows the same true/false rule.
            if (state9)
            {
                (FindResource("Back9ToFont9Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font9ToBack9Now") as Storyboard).Begin();
            }
            #endregion
            #region 叶子10
            // Leaf 10 follows the same true/false rule. The leaves are independent, so their order
            // here does not matter.
            if (state10)
            {
                (FindResource("Back10ToFont10Now") as Storyboard).Begin();
            }
            else
            {
                (FindResource("Font10ToBack10Now") as Storyboard).Begin();
            }
            #endregion
        }


        //点击文本框
        private void TB2_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBox).Focus();
            // The handler works on sender, so it serves any TextBox it is attached to despite its
            // name. Focus runs first, which raises that box's GotFocus handler and with it
            // SelectBox and SelectTextBox, and the box is scaled with the current MainScale
            // afterward.
            TeacherAssistant.CoursewareEditor.CommonUtils.TextBoxUtils.SetControlScale(sender as TextBox,MainScale);
        }
        #region 叶子状态依赖属性

        /// <summary>
        /// 树的总叶子数
        /// </summary>
        public int TreeNums
        {
            // Default 3. Convert.ToInt32 keeps the default an int, which the int-typed
            // registration requires. No code here reads TreeNums, so it neither limits which of
            // the ten leaf handlers run nor is checked against them.
            get { return (int)GetValue(TreeNumsProperty); }
            set { SetValue(TreeNumsProperty, value); }
        }
        /// <summary>
        /// 树的总叶子数属性
        /// </summary>
        public static readonly DependencyProperty TreeNumsProperty =
            DependencyProperty.Register("TreeNums", typeof(int), typeof(TreeControl)
            , new PropertyMetadata(Convert.ToInt32(3)));
        #endregion


    }
}
