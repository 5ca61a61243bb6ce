/*
 * Hosts one piece of courseware content on a DesignerCanvas and holds its selection, editing,
 * grouping, animation, link and layout state as dependency properties and plain fields. Mouse and
 * keyboard overrides send clicks to the canvas SelectionService and GroupService and turn arrow
 * keys into 1-unit nudges. Drag deltas enter through SetControlLocation, which picks
 * MoveItemMethod, MoveRotateItemMethod or MoveGroupChildItemMethod; releasing the left button then
 * calls MoveComplete to show the resize decorators again. Size changes go to GroupSizeChanged,
 * where a top-level group rescales its selected members from stored ratios, or to
 * DefaultSizeChanged, which keeps the content at or above its minimum size. Most handlers find the
 * canvas as the direct visual parent, so the item must sit straight inside a DesignerCanvas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections;
using TeacherAssistant.CoursewareEditor.Core.Controls;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using TeacherAssistant.CoursewareEditor.Core.Model;
using System.Reflection;
using Quanevel.Common.ManageUserBehavior;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// These named parts are looked up by name in the Loaded handler, GetContentControl and
    /// GetThumbControl; if a template lacks one, the lookup gives null and the step that needs it
    /// is skipped.
    /// </summary>
    [TemplatePart(Name = "PART_DragThumb", Type = typeof(DragThumb))]
    [TemplatePart(Name = "PART_ResizeDecorator", Type = typeof(Control))]
    [TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
    public class DesignerItem : ContentControl, ISelectable, IGroupable, IAnimation, INotifyPropertyChanged
    {
        #region PropertyChanged

        /// <summary>
        /// Serves only the plain CLR properties below (ChildTypeExtend, IsHitTest, RootItem,
        /// IsHitClick, IsAutoSizeChange), which call Notify after they store the value; dependency
        /// properties notify through the WPF property system instead.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string property)
        {
            // With no subscriber the event field is null, so the check skips raising instead of
            // calling a null delegate.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        /// <summary>
        /// Set once by the constructor and never changed afterwards; the parameterless constructor
        /// passes a fresh Guid.NewGuid(), so each item made that way gets its own identity.
        /// </summary>
        private Guid id;
        public Guid ID
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Cached parent canvas. Mouse-down, left-button-up and GroupSizeChanged refresh it from
        /// the visual parent, and OnPreviewMouseUp and the group refresh in SetControlLocation read
        /// it. It is null until one of those handlers has run, and it holds whatever value the last
        /// one stored.
        /// </summary>
        private DesignerCanvas designerCanvas;

        /// <summary>
        /// SetControlLocation sets this to Move. On left-button-up, Resize or Move makes the canvas
        /// run ResizeWrapper or MoveWrapper, and the field is then reset to Insert.
        /// </summary>
        public ActionType actionType;

        #region 依赖属性

        /// <summary>
        /// Guid.Empty marks a top-level item or a group container; any other value marks a member
        /// of a group. The handlers test ParentID == Guid.Empty throughout to tell the two apart.
        /// </summary>
        public static readonly DependencyProperty ParentIDProperty =
        DependencyProperty.Register("ParentID", typeof(Guid), typeof(DesignerItem));

        public Guid ParentID
        {
            get { return (Guid)this.GetValue(DesignerItem.ParentIDProperty); }
            set { this.SetValue(DesignerItem.ParentIDProperty, value); }
        }

        /// <summary>
        /// True on a group container. Together with an empty ParentID it identifies the group root,
        /// which rescales members on size change and moves them with itself.
        /// </summary>
        public static readonly DependencyProperty IsGroupProperty =
        DependencyProperty.Register("IsGroup", typeof(bool), typeof(DesignerItem));

        public bool IsGroup
        {
            get { return (bool)this.GetValue(DesignerItem.IsGroupProperty); }
            set { this.SetValue(DesignerItem.IsGroupProperty, value); }
        }

        #region TextCenter

        public static readonly DependencyProperty IsTextEditorWriteProperty =
        DependencyProperty.Register("IsTextEditorWrite", typeof(bool), typeof(DesignerItem), new PropertyMetadata(false));

        public bool IsTextEditorWrite
        {
            get { return (bool)this.GetValue(DesignerItem.IsTextEditorWriteProperty); }
            set { this.SetValue(DesignerItem.IsTextEditorWriteProperty, value); }
        }

        #endregion

        #region IsEditing

        /// <summary>
        /// Becomes true when keyboard focus enters a text box, a formula or a reference-materials
        /// item, and is cleared by mouse-down for the listed content types and by selection. While
        /// it is true, the KeyDown handler leaves arrow keys to the content.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
        DependencyProperty.Register("IsEditing", typeof(bool), typeof(DesignerItem),
            new PropertyMetadata(false));

        public bool IsEditing
        {
            get { return (bool)this.GetValue(DesignerItem.IsEditingProperty); }
            set { this.SetValue(DesignerItem.IsEditingProperty, value); }
        }

        #endregion

        #region 是否已选中

        public static readonly DependencyProperty IsSelectedProperty =
        DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The setter does more than store the value: it tells the content about the selection
        /// state and, for shapes, lets the content take focus.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)this.GetValue(DesignerItem.IsSelectedProperty); }
            set
            {
                // IsEditing is cleared only on a real change from unselected to selected; setting
                // true again on an item that is already selected leaves editing alone.
                if (value != this.IsSelected)
                {
                    if (value)
                        this.IsEditing = false;
                }
                this.SetValue(DesignerItem.IsSelectedProperty, value);
                // Runs on every assignment, including one that repeats the current value, so
                // ISelectControl content can receive Selected or UnSelected more than once in a
                // row.
                if (Content is ISelectControl)
                {
                    if (this.IsSelected)
                        (Content as ISelectControl).Selected();
                    else
                        (Content as ISelectControl).UnSelected();
                }
                // Only shape items whose content implements IFocusControl are asked to make
                // themselves focusable, and this happens on every set, whether selecting or
                // unselecting.
                if (Content is IFocusControl && this.ChildTypeExtend == DesignerItemType.Shape)
                {
                    (Content as IFocusControl).FocusableControl();
                }
            }
        }

        #endregion

        #region 属性是否已改变
        /// <summary>
        /// SetControlLocation sets this true on each drag step; nothing in this class sets it back
        /// to false.
        /// </summary>
        public static readonly DependencyProperty IsPropertyChangedProperty =
        DependencyProperty.Register("IsPropertyChanged", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));

        public bool IsPropertyChanged
        {
            get { return (bool)this.GetValue(DesignerItem.IsPropertyChangedProperty); }
            set { this.SetValue(DesignerItem.IsPropertyChangedProperty, value); }
        }

        #endregion

        #region DragThumbTemplate

        /// <summary>
        /// An attached property that the content's root visual sets on itself. The Loaded handler
        /// copies it onto PART_DragThumb, so each kind of content can supply its own drag-thumb
        /// template.
        /// </summary>
        public static readonly DependencyProperty DragThumbTemplateProperty =
        DependencyProperty.RegisterAttached("DragThumbTemplate", typeof(ControlTemplate), typeof(DesignerItem));

        public static ControlTemplate GetDragThumbTemplate(UIElement element)
        {
            return (ControlTemplate)element.GetValue(DesignerItem.DragThumbTemplateProperty);
        }

        public static void SetDragThumbTemplate(UIElement element, ControlTemplate value)
        {
            element.SetValue(DesignerItem.DragThumbTemplateProperty, value);
        }
        #endregion

        #region IsDragConnectionOver

        public static readonly DependencyProperty IsDragConnectionOverProperty =
        DependencyProperty.Register("IsDragConnectionOver", typeof(bool), typeof(DesignerItem),
            new FrameworkPropertyMetadata(false));

        public bool IsDragConnectionOver
        {
            get { return (bool)GetValue(IsDragConnectionOverProperty); }
            set { SetValue(IsDragConnectionOverProperty, value); }
        }
        #endregion
        #endregion

        #region 设计器子类型

        /// <summary>
        /// Backing field for ChildTypeExtend, which most handlers switch on to decide focus,
        /// editing and selection behaviour for each kind of content.
        /// </summary>
        private DesignerItemType _childTypeExtend;
        /// <summary>
        /// 内容子类型
        /// </summary>
        public DesignerItemType ChildTypeExtend
        {
            get { return _childTypeExtend; }
            set
            {
                _childTypeExtend = value;
                // Only Shape changes Padding here. Setting another type afterwards leaves the 2 px
                // padding in place. DefaultSizeChanged subtracts Padding when it sizes the
                // content, so a 100-wide shape item gets 96-wide content.
                switch (value)
                {
                    case DesignerItemType.Shape://设置图形的padding四周有2px干扰，所以需要消除干扰
                        this.Padding = new Thickness(2);
                        break;
                }
                Notify("ChildTypeExtend");
            }
        }

        #endregion 形状类型

        #region 动画参数

        public static readonly DependencyProperty FrameProperty =
            DependencyProperty.Register("Frame", typeof(Int32), typeof(DesignerItem));
        /// <summary>
        /// 控件持续时间
        /// </summary>
        public Int32 Frame
        {
            get { return (Int32)GetValue(FrameProperty); }
            set { SetValue(FrameProperty, value); }
        }

        public static readonly DependencyProperty AnimationNameProperty =
           DependencyProperty.Register("AnimationName", typeof(String), typeof(DesignerItem));
        /// <summary>
        /// 动画名
        /// </summary>
        public String AnimationName
        {
            get { return (String)GetValue(AnimationNameProperty); }
            set { SetValue(AnimationNameProperty, value); }
        }

        public static readonly DependencyProperty ItemNameProperty =
          DependencyProperty.Register("ItemName", typeof(String), typeof(DesignerItem));
        /// <summary>
        /// 控件名
        /// </summary>
        public String ItemName
        {
            get { return (String)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        #endregion

        /// <summary>
        /// Width-to-height ratio that GroupSizeChanged keeps for a group. If only the width
        /// changes, Height becomes Width / ItemSacle; if only the height changes, Width becomes
        /// Height * ItemSacle. With ItemSacle 2, a width of 300 gives a height of 150. The default
        /// of 1.0 keeps the group square.
        /// </summary>
        private double itemSacle = 1.0;

        public double ItemSacle
        {
            get { return itemSacle; }
            set { itemSacle = value; }
        }

        /// <summary>
        /// Default true. Mouse-up sets it false when a selected group root is clicked without
        /// moving, and sets it true again when the group was dragged; a modifier click on a member
        /// turns it back on for the root. Notify lets bindings react.
        /// </summary>
        private bool isHitTest = true;

        public bool IsHitTest
        {
            get { return isHitTest; }
            set { isHitTest = value; Notify("IsHitTest"); }
        }

        /// <summary>
        /// For a group member, the group container it belongs to. It is used to select the
        /// container on a modifier click, to refresh the group after a member moves, and, in the
        /// move methods, to confirm that a member really belongs to the group being moved.
        /// </summary>
        private DesignerItem rootItem;

        public DesignerItem RootItem
        {
            get { return rootItem; }
            set { rootItem = value; Notify("RootItem"); }
        }

        /// <summary>
        /// Set on mouse-down only when the item is already a selected group root. Mouse-up checks
        /// it before deciding whether the click should drill into the group; this class never
        /// resets it except through a modifier click on a member.
        /// </summary>
        private bool isHitClick = false;

        public bool IsHitClick
        {
            get { return isHitClick; }
            set { isHitClick = value; Notify("IsHitClick"); }
        }

        #region 等比缩放属性

        /// <summary>
        /// Used only in the rotated branch of GroupSizeChanged, where it forces width and height to
        /// the smaller of the two computed sizes, giving a square.
        /// </summary>
        public static readonly DependencyProperty IsFixScaleProperty =
            DependencyProperty.Register("IsFixScale", typeof(bool), typeof(DesignerItem), new PropertyMetadata(false));

        public bool IsFixScale
        {
            get { return (bool)GetValue(IsFixScaleProperty); }
            set { SetValue(IsFixScaleProperty, value); }
        }

        #endregion

        #region 效果属性

        //================是否隐藏DragThumb

        public static readonly DependencyProperty HideDecoratorAlwaysProperty =
            DependencyProperty.Register("HideDecoratorAlways", typeof(bool), typeof(DesignerItem), new PropertyMetadata(false));
        /// <summary>
        /// 是否隐藏DragThumb
        /// </summary>
        public bool HideDecoratorAlways
        {
            // When true, MoveComplete does not turn ShowDecorator back on after a drag, so the
            // decorator stays hidden.
            get { return (bool)GetValue(HideDecoratorAlwaysProperty); }
            set { SetValue(HideDecoratorAlwaysProperty, value); }
        }

        //==================是否显示拖动层

        public static readonly DependencyProperty ShowDragDecoratorProperty =
            DependencyProperty.Register("ShowDragDecorator", typeof(bool), typeof(DesignerItem), new PropertyMetadata(true));
        /// <summary>
        /// 是否显示拖动层
        /// </summary>
        public bool ShowDragDecorator
        {
            get { return (bool)GetValue(ShowDragDecoratorProperty); }
            set { SetValue(ShowDragDecoratorProperty, value); }
        }

        //=====================是否显示调整大小

        public static readonly DependencyProperty ShowDecoratorProperty =
            DependencyProperty.Register("ShowDecorator", typeof(bool), typeof(DesignerItem), new PropertyMetadata(true));
        /// <summary>
        /// 默认是否显示调整大小
        /// </summary>
        public bool ShowDecorator
        {
            // SetControlLocation turns this off for the dragged item and for every selected item
            // while dragging; MoveComplete turns it back on unless HideDecoratorAlways is set.
            get { return (bool)GetValue(ShowDecoratorProperty); }
            set { SetValue(ShowDecoratorProperty, value); }
        }

        //====================是否显示右键菜单

        public static readonly DependencyProperty ShowContextMenuProperty =
            DependencyProperty.Register("ShowContextMenu", typeof(bool), typeof(DesignerItem), new PropertyMetadata(true));
        /// <summary>
        /// 是否显示右键菜单
        /// </summary>
        public bool ShowContextMenu
        {
            get { return (bool)GetValue(ShowContextMenuProperty); }
            set { SetValue(ShowContextMenuProperty, value); }
        }

        //=====================是否允许旋转

        public static readonly DependencyProperty AllowedRotateProperty =
            DependencyProperty.Register("AllowedRotate", typeof(bool), typeof(DesignerItem), new PropertyMetadata(true));
        /// <summary>
        /// 是否允许旋转
        /// </summary>
        public bool AllowedRotate
        {
            get { return (bool)GetValue(AllowedRotateProperty); }
            set { SetValue(AllowedRotateProperty, value); }
        }

        //==================是否显示中心缩放箭头

        public static readonly DependencyProperty ShowCenterResizerProperty =
            DependencyProperty.Register("ShowCenterResizer", typeof(bool), typeof(DesignerItem), new PropertyMetadata(true));
        /// <summary>
        /// 是否显示中心缩放箭头
        /// </summary>
        public bool ShowCenterResizer
        {
            get { return (bool)GetValue(ShowCenterResizerProperty); }
            set { SetValue(ShowCenterResizerProperty, value); }
        }

        //=====================是否显示四角缩放箭头

        public static readonly DependencyProperty ShowCornerResizerProperty =
            DependencyProperty.Register("ShowCornerResizer", typeof(bool), typeof(DesignerItem), new PropertyMetadata(true));
        /// <summary>
        /// 是否显示四角缩放箭头
        /// </summary>
        public bool ShowCornerResizer
        {
            get { return (bool)GetValue(ShowCornerResizerProperty); }
            set { SetValue(ShowCornerResizerProperty, value); }
        }
        //允许拷贝
        private bool canCopy = true;
        public bool CanCopy
        {
            get { return canCopy; }
            set { canCopy = value; }
        }
        //允许宽度放大缩小
        private bool canResizeWidth = true;
        public bool CanResizeWidth
        {
            get { return canResizeWidth; }
            set { canResizeWidth = value; }
        }
        //允许高度放大缩小
        private bool canResizeHeight = true;
        public bool CanResizeHeight
        {
            get { return canResizeHeight; }
            set { canResizeHeight = value; }
        }
        #endregion

        #region [ 布局属性 ]

        private Rect itemRect = new Rect();

        public Rect ItemRect
        {
            get { return itemRect; }
            set { itemRect = value; }
        }
        #region 布局参数
        /// <summary>
        /// 控件位置,大小,旋转等信息
        /// </summary>
        public static readonly DependencyProperty ItemArrangementModelProperty =
            DependencyProperty.Register("ItemArrangementModel", typeof(TeacherAssistant.CoursewareEditor.Model.ArrangementModel),
            typeof(DesignerItem));

        /// <summary>
        /// 控件位置大小
        /// </summary>
        public TeacherAssistant.CoursewareEditor.Model.ArrangementModel ItemArrangementModel
        {
            get { return (TeacherAssistant.CoursewareEditor.Model.ArrangementModel)this.GetValue(DesignerItem.ItemArrangementModelProperty); }
            set { this.SetValue(DesignerItem.ItemArrangementModelProperty, value); }
        }

        #endregion

        private double _originalHeight;

        /// <summary>
        /// 控件原始高度
        /// </summary>
        public double OriginalHeight
        {
            get { return _originalHeight; }
            set { _originalHeight = value; }
        }

        private double _originalWidth;

        /// <summary>
        /// 控件原始宽度
        /// </summary>
        public double OriginalWidth
        {
            get { return _originalWidth; }
            set { _originalWidth = value; }
        }

        /// <summary>
        /// OnPreviewMouseUp compares this with the current Canvas.Left and Canvas.Top to tell a
        /// plain click on a group from a drag; what it holds depends on whoever sets it before the
        /// press.
        /// </summary>
        private Point _originalPoint;

        /// <summary>
        /// 控件原始位置
        /// </summary>
        public Point OriginalPoint
        {
            get { return _originalPoint; }
            set { _originalPoint = value; }
        }

        private double _originalAngle;
        /// <summary>
        /// 控件原始旋转
        /// </summary>
        public double OriginalAngle
        {
            get { return _originalAngle; }
            set { _originalAngle = value; }
        }

        private double _rtbTextWriteWidth;
        /// <summary>
        /// 文本录入宽度
        /// </summary>
        public double RtbTextWriteWidth
        {
            get { return _rtbTextWriteWidth; }
            set { _rtbTextWriteWidth = value; }
        }
        /// <summary>
        /// 群组时,附属物原始放大倍数比
        /// </summary>
        private Dictionary<DesignerItem, List<double>> orgGroupScaleList = null;

        /// <summary>
        /// 群组时,附属物原始放大倍数比
        /// </summary>
        public Dictionary<DesignerItem, List<double>> OrgGroupScaleList
        {
            get { return orgGroupScaleList; }
            set { orgGroupScaleList = value; }
        }

        #endregion

        /// <summary>
        /// When false, the SizeChanged handler does nothing: no group rescale, no content resize
        /// and no DesignerItemSizeChanged event.
        /// </summary>
        private bool isAutoSizeChange = true;
        /// <summary>
        /// 是否宽高自动调整,适配控件自动缩放
        /// </summary>
        public bool IsAutoSizeChange
        {
            get { return isAutoSizeChange; }
            set { isAutoSizeChange = value; Notify("IsAutoSizeChange"); }
        }

        /// <summary>
        /// 群组中子类引用父级大小变化事件
        /// </summary>
        public event EventHandler<EventArgs> DesignerItemSizeChanged;

        /// <summary>
        /// 动画参数属性变量
        /// </summary>
        public static readonly DependencyProperty ItemAniNameModelProperty =
            DependencyProperty.Register("ItemAnimationNameModel", typeof(TeacherAssistant.CoursewareEditor.Model.AnimationNameModel), typeof(DesignerItem), new PropertyMetadata(new AnimationNameModel()));
        /// <summary>
        /// 动画参数参数
        /// </summary>
        public TeacherAssistant.CoursewareEditor.Model.AnimationNameModel ItemAnimationNameModel
        {
            get { return (TeacherAssistant.CoursewareEditor.Model.AnimationNameModel)this.GetValue(DesignerItem.ItemAniNameModelProperty); }
            set { this.SetValue(DesignerItem.ItemAniNameModelProperty, value); }
        }

        #region [ 动画显示属性 ]
        private bool animationShowStatus;
        public bool AnimationShowStatus
        {
            get { return animationShowStatus; }
            set { animationShowStatus = value; }
        }
        #endregion

        private bool _isPlateControl = false;

        /// <summary>
        /// 是否专栏控件
        /// </summary>
        public bool IsPlateControl
        {
            get { return _isPlateControl; }
            set { _isPlateControl = value; }
        }

        private int _plateControlIndex = -1;

        /// <summary>
        /// 专栏控件刷新ShowOnTop索引
        /// </summary>
        public int PlateControlIndex
        {
            get { return _plateControlIndex; }
            set { _plateControlIndex = value; }
        }

        private bool _havePlateControl = true;

        public bool HavePlateControl
        {
            get { return _havePlateControl; }
            set { _havePlateControl = value; }
        }

        #region IsItemLoad
        /// <summary>
        /// Guards DesignerItem_Loaded so that auto-selection and the drag-thumb template copy run
        /// only once. WPF raises Loaded again whenever the element is re-attached to a visual tree.
        /// </summary>
        public bool IsItemLoad = false;

        public event EventHandler CreatePlateFile;

        /// <summary>
        /// Raised from the left-button preview for PlateImage and PlateMedia items; subscribers
        /// handle the file side.
        /// </summary>
        public void OnCreatePlateFile()
        {
            if (CreatePlateFile != null)
            {
                CreatePlateFile(this, new EventArgs());
            }
        }

        public event EventHandler PlateControlFocus;

        /// <summary>
        /// 触发栏目文本框获得焦点逻辑
        /// </summary>
        public void OnPlateControlFocus()
        {
            if (PlateControlFocus != null)
            {
                PlateControlFocus(this, new EventArgs());
            }
        }

        public event EventHandler PlateControlLostFocus;

        /// <summary>
        /// 触发栏目文本框失去焦点逻辑
        /// </summary>
        public void OnPlateControlLostFocus()
        {
            if (PlateControlLostFocus != null)
            {
                PlateControlLostFocus(this, new EventArgs());
            }
        }
        #endregion

        public event EventHandler Deleted;

        /// <summary>
        /// 触发删除
        /// </summary>
        public void OnDeleted()
        {
            if (Deleted != null)
            {
                Deleted(this, new EventArgs());
            }
        }

        /// <summary>
        /// 删除画布中属于该控件的动画
        /// </summary>
        /// <param name="canvas"></param>
        public void DeletedAnimation(DesignerCanvas canvas)
        {
            if (canvas != null)
            {
                for (int i = 0; i < canvas.AniManager.AnimationList.Count; i++)
                {
                    if (canvas.AniManager.AnimationList[i].UiControl == this)
                    {
                        canvas.AniManager.AnimationList[i].RemoveStoryboard();
                        canvas.AniManager.AnimationList.RemoveAt(i);
                        // Stepping back keeps i on the element that shifted into the freed slot.
                        // With the list [A(this), B(this), C], A is removed at 0, i returns to 0,
                        // B is then removed at 0, and C is kept.
                        i--;
                    }
                }
            }
        }

        #region [ 构造 ]
        /// <summary>
        /// Points the default style key at this type, so the theme style for DesignerItem, which
        /// supplies the PART_ template, is applied instead of the ContentControl style.
        /// </summary>
        static DesignerItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerItem), new FrameworkPropertyMetadata(typeof(DesignerItem)));
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        public DesignerItem(Guid id)
        {
            // Making the item a focus scope keeps logical focus inside its content tracked apart
            // from the window's; the KeyDown, Loaded and SizeChanged handlers are wired here once
            // for the item's lifetime.
            FocusManager.SetIsFocusScope(this, true);
            this.id = id;
            // Gives this item its own model object instead of the shared default from the property
            // metadata.
            this.SetValue(DesignerItem.ItemAniNameModelProperty, new AnimationNameModel());
            Loaded += DesignerItem_Loaded;
            SizeChanged += DesignerItem_SizeChanged;
            this.KeyDown += new KeyEventHandler(DesignerItem_KeyDown);
        }

        /// <summary>
        /// Leaving e.Handled false lets the focus-change event keep routing to other listeners
        /// after a PlateContent item raises its lost-focus event.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (ChildTypeExtend == DesignerItemType.PlateContent)
            {
                OnPlateControlLostFocus();
            }
            e.Handled = false;
        }

        /// <summary>
        /// Arrow keys move every selected DesignerItem on the parent canvas by 1 unit through its
        /// ItemArrangementModel. Nothing happens while editing or when the canvas is not in Design
        /// mode. The cast assumes the visual parent is a DesignerCanvas.
        /// </summary>
        void DesignerItem_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsEditing == true)
                return;
            if ((VisualTreeHelper.GetParent(this) as DesignerCanvas).DisplayMode !=
                DisplayMode.Design)
                return;
            foreach (var item in (VisualTreeHelper.GetParent(this) as DesignerCanvas).SelectionService.CurrentSelection.OfType<DesignerItem>())
            {
                if (e.Key == Key.Left)
                {
                    item.ItemArrangementModel.LocationX = item.ItemArrangementModel.LocationX - 1;
                }
                else if (e.Key == Key.Right)
                {
                    item.ItemArrangementModel.LocationX = item.ItemArrangementModel.LocationX + 1;
                }
                else if (e.Key == Key.Up)
                {
                    item.ItemArrangementModel.LocationY = item.ItemArrangementModel.LocationY - 1;
                }
                else if (e.Key == Key.Down)
                {
                    item.ItemArrangementModel.LocationY = item.ItemArrangementModel.LocationY + 1;
                }
                // These checks use this item's type, not the loop item's, and they run for any
                // key, not only arrows. With a non-empty selection, every key is marked handled
                // unless this item is Flash content; a formula item also takes focus back.
                if (ChildTypeExtend != DesignerItemType.Flash)
                {
                    e.Handled = true;
                }
                if (ChildTypeExtend == DesignerItemType.MathFomulor)
                {
                    this.Focus();
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Routing: a top-level group rescales its members; content that handles its own resizing
        /// gets ControlSizeChanged; anything else is clamped to its minimum size, and a top-level
        /// item then raises DesignerItemSizeChanged. Only an item raising its own SizeChanged
        /// passes the sender cast.
        /// </summary>
        private void DesignerItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DesignerItem thisDesignerItem = sender as DesignerItem;

            if (thisDesignerItem != null && IsAutoSizeChange)
            {
                #region

                if (thisDesignerItem.ParentID == Guid.Empty && thisDesignerItem.IsGroup)
                {
                    GroupSizeChanged(thisDesignerItem, e);
                }
                else
                {
                    if (thisDesignerItem.Content is ISizeChangedControl)
                    {
                        (thisDesignerItem.Content as ISizeChangedControl).ControlSizeChanged();
                    }
                    else
                    {
                        DefaultSizeChanged(thisDesignerItem, e);
                        if (DesignerItemSizeChanged != null)
                        {
                            if (thisDesignerItem.ParentID == Guid.Empty)//是群组时通知
                            {
                                DesignerItemSizeChanged(sender, e);
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 控件群尺寸大小变化
        /// </summary>
        /// <param name="thisDesignerItem"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private void GroupSizeChanged(DesignerItem thisDesignerItem, SizeChangedEventArgs e)
        {
            // A group whose content is not a FrameworkElement is neither aspect-locked nor
            // rescaled.
            FrameworkElement thisElement = thisDesignerItem.Content as FrameworkElement;
            if (thisElement == null)
            {
                return;
            }
            #region 该控件尺寸为群组尺寸,修改该控件大小的同时通过原始的比值互动,修改其它子控件

            //等比缩放
            if (e.WidthChanged)
            {
                // Only a change on one axis is corrected to the ItemSacle ratio; if both axes
                // changed together, the new size is kept as it is. The assignment raises
                // SizeChanged again, but the follow-up change is on the other axis and yields the
                // same value.
                if (!e.HeightChanged)
                {
                    thisDesignerItem.Height = thisDesignerItem.Width / thisDesignerItem.ItemSacle;
                }
            }
            else if (e.HeightChanged)
            {
                thisDesignerItem.Width = thisDesignerItem.Height * thisDesignerItem.ItemSacle;
            }

            // Only members that are in the current selection are rescaled; group members outside
            // it keep their size and position.
            designerCanvas = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            IEnumerable<DesignerItem> items = designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();
            List<double> rates = new List<double>();
            bool change = false;
            foreach (DesignerItem thatDesignerItem in items)
            {
                // A member needs a non-empty ParentID and an entry in this group's ratio table;
                // other selected items, including the group itself, are skipped.
                if (thatDesignerItem.ParentID != Guid.Empty && thisDesignerItem.OrgGroupScaleList.ContainsKey(thatDesignerItem))
                {
                    rates = thisDesignerItem.OrgGroupScaleList[thatDesignerItem];
                    //未旋转控件正常缩放
                    if (thatDesignerItem.ItemArrangementModel.RotateAngle == 0)
                    {
                        //设置子控件大小
                        double w = thisDesignerItem.Width * rates[0];
                        double h = thisDesignerItem.Height * rates[1];
                        // A new width below the member's ItemMinWidth is not applied, and the
                        // member then keeps its old left as well. For example, a group 100 wide
                        // with ratio 0.3 gives 30, which is below a minimum of 40, so the member
                        // is left unchanged.
                        if (w >= thatDesignerItem.ItemArrangementModel.ItemMinWidth)
                        {
                            thatDesignerItem.Width = thisDesignerItem.Width * rates[0];
                            Canvas.SetLeft(thatDesignerItem, thisDesignerItem.Width * rates[2] + Canvas.GetLeft(thisDesignerItem));
                        }
                        // Text editors get no height from the ratios; only their top moves. When
                        // the previous height is known, the top is pulled up by the growth in
                        // group height: with the group top at 100, height going from 200 to 240
                        // and ratio [3] 0.5, the top becomes 240·0.5 + 100 − 40 = 180.
                        if (thatDesignerItem.ChildTypeExtend == DesignerItemType.TextEditor)
                        {
                            double top = 0;
                            // On the first layout PreviousSize.Height is 0, so no correction is
                            // subtracted.
                            if (e.PreviousSize.Height != 0)
                            {
                                top = e.NewSize.Height - e.PreviousSize.Height;
                            }
                            Canvas.SetTop(thatDesignerItem, thisDesignerItem.Height * rates[3] + Canvas.GetTop(thisDesignerItem) - top);
                        }
                        else if (h >= thatDesignerItem.ItemArrangementModel.ItemMinHeight)
                        {
                            // Like the width, the height and top are applied only when the height
                            // is not below ItemMinHeight.
                            thatDesignerItem.Height = thisDesignerItem.Height * rates[1];
                            Canvas.SetTop(thatDesignerItem, thisDesignerItem.Height * rates[3]
                                + Canvas.GetTop(thisDesignerItem));
                        }
                        // Marks that at least one unrotated member was resized; the rotated branch
                        // does not set it.
                        change = true;
                    }
                    else //按照比例缩放
                    {
                        double theta = thatDesignerItem.ItemArrangementModel.RotateAngle;
                        // Converts degrees to radians with a written-out pi. Sin and cos are taken
                        // as absolute values because the bounding-box formulas use magnitudes.
                        theta = theta / 180 * 3.14159265354;
                        double sin = Math.Abs(Math.Sin(theta));
                        double cos = Math.Abs(Math.Cos(theta));

                        // The member's target bounding box comes from the ratios but is capped at
                        // the group's own width and height.
                        double w = Math.Min(thisDesignerItem.Width * rates[0], thisDesignerItem.Width);
                        double h = Math.Min(thisDesignerItem.Height * rates[1], thisDesignerItem.Height);
                        double ww = 0;
                        double hh = 0;
                        // Recovers the child's unrotated size from its rotated bounding box (w,
                        // h). A box of width W and height H turned by theta covers w = W·cos +
                        // H·sin and h = W·sin + H·cos, and these two lines solve that pair. For
                        // example, at 30° (cos 0.866, sin 0.5) a 100×50 item covers 111.6×93.3,
                        // and the lines give back ww = 100 and hh = 50. Near 45° (and 135°, ...)
                        // the pair has no single solution, as the box fixes only W + H; there the
                        // member keeps its own aspect and is scaled so that its turned box is w
                        // wide. For example, a 100×50 item at 45° in a group grown by 1.2 becomes
                        // 120×60.
                        if (Math.Abs(2 * cos * cos - 1.0) < 0.01)
                        {
                            double rate = w / (thatDesignerItem.Width * cos + thatDesignerItem.Height * sin);
                            ww = thatDesignerItem.Width * rate;
                            hh = thatDesignerItem.Height * rate;
                        }
                        else
                        {
                            ww = Math.Abs((sin * h - cos * w) / (1.0 - 2 * cos * cos));
                            hh = Math.Abs((cos * h - sin * w) / (2 * cos * cos - 1.0));
                        }
                        // A fixed-scale member becomes a square of the smaller computed side,
                        // keeping its aspect at 1:1.
                        if (thatDesignerItem.IsFixScale)
                        {
                            thatDesignerItem.Width = thatDesignerItem.Height = Math.Min(ww, hh);
                        }
                        else
                        {
                            thatDesignerItem.Width = ww;
                            thatDesignerItem.Height = hh;
                        }

                        // The rotated member's position comes from the left and top ratios with no
                        // minimum-size checks, the same way the move methods place members.
                        Canvas.SetLeft(thatDesignerItem, thisDesignerItem.Width * rates[2] + Canvas.GetLeft(thisDesignerItem));
                        Canvas.SetTop(thatDesignerItem, thisDesignerItem.Height * rates[3] + Canvas.GetTop(thisDesignerItem));
                    }
                }
            }
            // Ratios are rebuilt only once the mouse is back to Normal, so every step of a
            // drag-resize uses the ratios captured before it started. A rescale that touched only
            // rotated members does not trigger a rebuild.
            if (change && designerCanvas.mouseState == MouseState.Normal)
            {
                // Members are refreshed first, then the ratio table is rebuilt from their new
                // sizes and positions.
                GroupService.RefreashGroupItem(thisDesignerItem, designerCanvas);
                GroupService.RefreashGroupScaleList(thisDesignerItem, designerCanvas);
            }
            #endregion
        }

        /// <summary>
        /// Keeps the content at least at its MinWidth and MinHeight and fills the item minus its
        /// padding. With Padding 2, width 100 and MinWidth 30, the content becomes 96 wide.
        /// </summary>
        private void DefaultSizeChanged(DesignerItem thisDesignerItem, SizeChangedEventArgs e)
        {
            FrameworkElement thisElement = thisDesignerItem.Content as FrameworkElement;
            if (thisElement == null)
            {
                return;
            }
            #region 自动修改控件高宽,使得控件内部与最小高宽保持一致

            double minWidth = thisElement.MinWidth;
            double minHeight = thisElement.MinHeight;

            // An item narrower than the content minimum is widened instead. That raises
            // SizeChanged again, and the next pass sizes the content.
            if (thisDesignerItem.Width < minWidth)
            {
                thisDesignerItem.Width = minWidth;
            }
            else
            {
                thisElement.Width = Math.Max(thisDesignerItem.Width - (thisDesignerItem.Padding.Left + thisDesignerItem.Padding.Right), minWidth);
            }
            // The height uses e.NewSize rather than the Height property, because Height can be NaN
            // when the item sizes to its content.
            if (e.NewSize.Height < minHeight)
            {
                thisDesignerItem.Height = minHeight;
            }
            else
            {
                thisElement.Height = Math.Max(e.NewSize.Height - (thisDesignerItem.Padding.Top + thisDesignerItem.Padding.Bottom), minHeight);
            }
            #endregion
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DesignerItem()
            : this(Guid.NewGuid())
        {
        }
        #endregion

        #region [ 内容 ]

        /// <summary>
        /// 获取Control的内容
        /// </summary>
        /// <returns></returns>
        public UIElement GetContent()
        {
            // A Canvas with more than three children whose first child is a Grid is treated as a
            // wrapper, and the Grid's first child is returned as the real content; any other
            // content is returned as it is.
            if (Content is Canvas && (Content as Canvas).Children.Count > 3)
            {
                if (((Content as Canvas).Children[0]) is Grid)
                {
                    return ((Content as Canvas).Children[0] as Grid).Children[0];
                }
            }
            return Content as UIElement;
        }

        /// <summary>
        /// 获取ContentControl
        /// </summary>
        /// <returns></returns>
        public UIElement GetContentControl()
        {
            // Returns a fresh, empty UIElement when the presenter part is missing or has no visual
            // child yet, so callers do not get null from that case. Each call also sets the item's
            // cursor back to Arrow.
            UIElement contentControl = new UIElement();
            ContentPresenter contentPresenter = Template.FindName("PART_ContentPresenter", this) as ContentPresenter;

            this.SetValue(FrameworkElement.CursorProperty, Cursors.Arrow);
            if (contentPresenter != null)
            {
                if (VisualTreeHelper.GetChildrenCount(contentPresenter) == 0)
                    return contentControl;
                contentControl = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;
            }

            return contentControl;
        }

        /// <summary>
        /// Finds a named part in the applied template; gives null when the part is missing or is
        /// not a Control.
        /// </summary>
        public Control GetThumbControl(string controlName)
        {
            return Template.FindName(controlName, this) as Control;
        }

        #endregion

        #region [ 事件处理 ]

        /// <summary>
        /// OnMouseDoubleClick
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // A double-click lets IFocusControl content put focus on its editable part.
            base.OnMouseDoubleClick(e);
            if (Content is IFocusControl)
            {
                (Content as IFocusControl).FocusControl();
            }
        }

        /// <summary>
        /// 鼠标左键按下预处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Raises the plate events, and for text editors moves the caret to the end of the
            // document. The text editor content is expected to be a UserControl whose Grid holds
            // the RichTextBox at child index 1.
            base.OnPreviewMouseLeftButtonDown(e);
            if (ChildTypeExtend == DesignerItemType.PlateContent)
            {
                OnPlateControlFocus();
            }
            if (ChildTypeExtend == DesignerItemType.PlateImage ||
                ChildTypeExtend == DesignerItemType.PlateMedia)
            {
                OnCreatePlateFile();
            }
            if (ChildTypeExtend == DesignerItemType.TextEditor)
            {
                UserControl content = Content as UserControl;
                if (content != null)
                {
                    RichTextBox rtb = (content.Content as Grid).Children[1] as RichTextBox;
                    if (rtb != null)
                    {
                        rtb.Selection.Select(rtb.Document.ContentEnd, rtb.Document.ContentEnd);
                    }
                }
            }
            // Preview handlers here leave e.Handled false so the content and the bubbling mouse
            // events still see the click.
            e.Handled = false;
        }

        /// <summary>
        /// 鼠标左键提起预处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Ends a drag: the canvas runs its wrapper for the finished action, actionType is
            // reset to Insert so the next click is not taken as a move, and the decorators come
            // back through MoveComplete.
            base.OnPreviewMouseLeftButtonUp(e);
            designerCanvas = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            if (designerCanvas != null)
            {
                if (actionType == ActionType.Resize)
                    designerCanvas.ResizeWrapper();
                if (actionType == ActionType.Move)
                    designerCanvas.MoveWrapper();
            }
            actionType = ActionType.Insert;
            MoveComplete(this);
            e.Handled = false;
        }

        /// <summary>
        /// 按下预处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Selection on mouse-down. Ctrl or Shift adds to or narrows the selection with group
            // awareness; a plain click on an unselected item selects it; a plain click on a
            // selected item keeps the current selection so that a multi-item drag can start.
            base.OnPreviewMouseDown(e);
            designerCanvas = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            if (designerCanvas != null)
            {
                // Records that a selected group root was pressed; OnPreviewMouseUp uses this to
                // decide whether to drill into the group.
                if (IsSelected && IsGroup && ParentID == Guid.Empty)
                {
                    IsHitClick = true;
                }

                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != ModifierKeys.None)
                {
                    List<DesignerItem> selectedItems = designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().ToList<DesignerItem>();
                    // If this item shares a group with the current selection, the modifier click
                    // narrows the selection to this item alone; otherwise the related selection
                    // flags are cleared and this item is added.
                    if (GroupService.CheckInSameGroup(selectedItems, this))
                    {
                        designerCanvas.SelectionService.SelectOnlyOneItem(this);
                    }
                    else
                    {
                        GroupService.ClearItemSelected(selectedItems, this);

                        // A group member is never added on its own here; its group container is
                        // added instead, made hit-testable and with its click flag reset.
                        if (ParentID == Guid.Empty)
                        {
                            designerCanvas.SelectionService.SelectOneItem(this);
                        }
                        else if (RootItem != null)
                        {
                            RootItem.IsHitTest = true;
                            RootItem.IsHitClick = false;
                            designerCanvas.SelectionService.SelectOneItem(RootItem);
                        }
                    }
                }
                else if (!IsSelected)
                {
                    // Only a top-level item clears the canvas's hit-test state before selecting;
                    // selecting a member keeps the drill-down state of its group.
                    if (ParentID == Guid.Empty)
                        designerCanvas.SelectionService.ClearHitTest();
                    designerCanvas.SelectionService.SelectItem(this);
                }

                if (ChildTypeExtend == DesignerItemType.MathFomulor)
                {
                    this.IsEditing = false;
                    UserControl userControl = Content as UserControl;
                    if (userControl != null)
                    {
                        // Formula content is driven by reflection: if the UserControl has a public
                        // MoveCursorToEnd1 method, it is called with whether the right button was
                        // pressed; if not, nothing happens.
                        MethodInfo mainMethod = userControl.GetType().GetMethod("MoveCursorToEnd1");
                        if (mainMethod != null)
                            mainMethod.Invoke(userControl, new object[] { e.ChangedButton == MouseButton.Right });
                    }
                }

                // For these content types any mouse-down ends the editing state.
                if (ChildTypeExtend == DesignerItemType.TextEditor ||
                    ChildTypeExtend == DesignerItemType.Shape ||
                    ChildTypeExtend == DesignerItemType.PlateContent ||
                    ChildTypeExtend == DesignerItemType.Table ||
                    ChildTypeExtend == DesignerItemType.Gallery ||
                    ChildTypeExtend == DesignerItemType.TimeAxis ||
                    ChildTypeExtend == DesignerItemType.KnowledgeTree ||
                    ChildTypeExtend == DesignerItemType.Flop ||
                    ChildTypeExtend == DesignerItemType.Classification ||
                    ChildTypeExtend == DesignerItemType.ClozeTest ||
                    ChildTypeExtend == DesignerItemType.SortQuestion ||
                    ChildTypeExtend == DesignerItemType.ObjectiveFillTest ||
                    ChildTypeExtend == DesignerItemType.Dial ||
                    ChildTypeExtend == DesignerItemType.FillTest ||
                    ChildTypeExtend == DesignerItemType.MakeSentence)
                {
                    this.IsEditing = false;
                }
            }
            e.Handled = false;
        }

        /// <summary>
        /// 提起预处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            // A plain click on a selected group root that has not moved drills into the group: hit
            // testing on the root is turned off and GroupService picks the element under the
            // click. Positions are compared by their string forms, and a moved group stays
            // hit-testable.
            base.OnPreviewMouseDown(e);
            if (IsSelected && IsGroup && ParentID == Guid.Empty &&
                IsHitClick && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == ModifierKeys.None)
            {
                if (this.OriginalPoint.X.ToString() == Canvas.GetLeft(this).ToString() &&
                    this.OriginalPoint.Y.ToString() == Canvas.GetTop(this).ToString())
                {
                    this.IsHitTest = false;
                    GroupService.GetCurrentElement(designerCanvas);
                }
                else
                {
                    this.IsHitTest = true;
                }
            }
            e.Handled = false;
        }

        /// <summary>
        /// 编辑文字框
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // && binds tighter than ||, so losing focus from a plain TextBox (not a RichTextBox),
            // or any focus loss in a reference-materials item, ends editing. A RichTextBox losing
            // focus does not end editing here.
            base.OnPreviewLostKeyboardFocus(e);
            if (e.OldFocus is TextBoxBase && !(e.OldFocus is System.Windows.Controls.RichTextBox) || this.ChildTypeExtend == DesignerItemType.ReferenceMaterials)
            {
                this.IsEditing = false;
            }
            if (e.NewFocus != null)
            {
                string s = e.NewFocus.ToString();
            }
        }

        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewGotKeyboardFocus(e);
            // Focus on any TextBoxBase, including a RichTextBox, or on a formula or
            // reference-materials item starts editing; this is what stops arrow-key nudging while
            // typing.
            if (e.NewFocus is TextBoxBase || this.ChildTypeExtend == DesignerItemType.MathFomulor || this.ChildTypeExtend == DesignerItemType.ReferenceMaterials)
            {
                this.IsEditing = true;
            }
            if (e.NewFocus != null)
            {
                string s = e.NewFocus.ToString();
            }
        }

        /// <summary>
        ///  加载控件
        /// </summary>
        private void DesignerItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs its body only on the first load. In Design mode an unselected item is selected
            // automatically unless it is plate, network media or tool content; for those types,
            // and in other display modes, the canvas takes focus instead.
            if (!IsItemLoad)
            {
                DesignerCanvas designerCanvas = VisualTreeHelper.GetParent(this) as DesignerCanvas;
                if (designerCanvas != null)
                {
                    if (!IsSelected && (VisualTreeHelper.GetParent(this) as DesignerCanvas).DisplayMode ==
                        DisplayMode.Design &&
                        ChildTypeExtend != DesignerItemType.PlateContent &&
                        ChildTypeExtend != DesignerItemType.PlateImage &&
                        ChildTypeExtend != DesignerItemType.PlateMedia &&
                        ChildTypeExtend != DesignerItemType.NetMedia &&
                        ChildTypeExtend != DesignerItemType.ChemistryTool &&
                        ChildTypeExtend != DesignerItemType.PhysicalTool)
                        designerCanvas.SelectionService.SelectItem(this);
                    else
                    {
                        designerCanvas.Focus();
                    }
                }
                if (this.Template != null)
                {
                    ContentPresenter contentPresenter = this.Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
                    // The drag-thumb template is read from the content's root visual inside the
                    // presenter and copied onto PART_DragThumb only if that visual set one.
                    if (contentPresenter != null && contentPresenter.Content != null)
                    {
                        UIElement contentVisual = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;
                        if (contentVisual != null)
                        {
                            Control thumb = this.Template.FindName("PART_DragThumb", this) as Control;
                            if (thumb != null)
                            {
                                ControlTemplate template = DesignerItem.GetDragThumbTemplate(contentVisual);
                                if (template != null)
                                    thumb.Template = template;
                            }
                        }
                    }
                }
                IsItemLoad = true;
            }
        }

        #endregion
        /// <summary>
        /// 计算移动范围
        /// </summary>
        /// <returns></returns>
        private void MakeMoveRange(Rect clientRect, Rect screenRect, DragDeltaEventArgs e, ref double x, ref double y)
        {
            // Rotates the drag delta by this item's RotateAngle to turn an offset in the item's
            // rotated frame into canvas axes. At 90°, a delta of (10, 0) becomes (0, 10). The two
            // Rect parameters are not read, and this item's angle is used whichever item is being
            // moved.
            x = 0;
            y = 0;

            //坐标变换
            Point delt = new Point();
            delt.X = e.HorizontalChange;
            delt.Y = e.VerticalChange;

            DesignerItem item = this;
            RotateTransform transform = new RotateTransform(item.ItemArrangementModel.RotateAngle);
            delt = transform.Transform(delt);
            x = delt.X;
            y = delt.Y;
        }
        #region 控件移动
        /// <summary>
        /// 控件移动
        /// </summary>
        /// <param name="designerItem">当前操作控件</param>
        /// <param name="e">offset</param>
        public void SetControlLocation(DesignerItem designerItem, DragDeltaEventArgs e)
        {
            // Every drag step marks the item as moved and changed. Nothing happens unless the item
            // is selected and sits directly in a canvas.
            designerItem.actionType = ActionType.Move;
            designerItem.IsPropertyChanged = true;

            DesignerCanvas designer = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
            if (designer != null && designerItem.IsSelected)
            {
                // Dragging a group member moves the selected non-group items inside the group and
                // then refreshes the group container through the cached canvas field, which
                // mouse-down sets.
                if (designerItem.IsGroup == false && designerItem.ParentID != Guid.Empty)
                {
                    #region 是有父级控件的,则移动该父级下其它子控件
                    List<DesignerItem> lstGroupItems = new List<DesignerItem>();
                    foreach (DesignerItem item in designer.SelectionService.CurrentSelection.OfType<DesignerItem>())
                    {
                        double left = Canvas.GetLeft(item);
                        double top = Canvas.GetTop(item);
                        // The list skips duplicates and group containers, so only individual
                        // members are moved.
                        if (!lstGroupItems.Contains(item) && item.IsSelected && !item.IsGroup)
                            lstGroupItems.Add(item);
                    }
                    MoveGroupChildItemMethod(e, lstGroupItems, designer);
                    if (designerItem.RootItem != null)
                        GroupService.RefreashGroupItem(designerItem.RootItem, this.designerCanvas);
                    #endregion
                }
                else
                {
                    List<DesignerItem> designerItems = designer.SelectionService.CurrentSelection.OfType<DesignerItem>().ToList<DesignerItem>();
                    // Decorators are hidden on the whole selection during the drag; MoveComplete
                    // shows them again on release.
                    designerItem.ShowDecorator = false;
                    designerItems.ForEach(item =>
                    {
                        item.ShowDecorator = false;
                    });
                    // The dragged item's own angle decides the path for the whole selection, so
                    // all selected items take the rotated or the plain branch together.
                    if (Math.Abs(designerItem.ItemArrangementModel.RotateAngle) > 0)
                    {
                        MoveRotateItemMethod(designerItems, e, designer);
                    }
                    else
                    {
                        MoveItemMethod(e.HorizontalChange, e.VerticalChange, designerItems, designer);
                    }
                    // Remeasuring lets the canvas update its size after items move; marking the
                    // event handled keeps the drag from being processed again higher up.
                    designer.InvalidateMeasure();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 移动父级控件时,子控件移动
        /// </summary>
        /// <param name="designerItem"></param>
        /// <param name="e"></param>
        public void MoveGroupChildItemMethod(DragDeltaEventArgs e, List<DesignerItem> designerItems, DesignerCanvas designer)
        {
            // Rotated members get the rotated delta written into their ItemArrangementModel;
            // unrotated members are moved by the raw delta through MoveChange. A NaN position
            // counts as 0 in the running minimum.
            double MinLeft = double.MaxValue;//子布局范围最小的X
            double MinTop = double.MaxValue;//子布局范围最小的Y

            double deltaHorizontal = 0;
            double deltaVertical = 0;
            foreach (DesignerItem thisDesignerItem in designerItems)
            {
                if (Math.Abs(thisDesignerItem.ItemArrangementModel.RotateAngle) > 0)
                {
                    //坐标变换
                    MakeMoveRange(Rect.Empty, Rect.Empty, e, ref deltaHorizontal, ref deltaVertical);

                    //未变换坐标
                    double left = Canvas.GetLeft(thisDesignerItem);
                    double top = Canvas.GetTop(thisDesignerItem);

                    //当前左上角坐标计算
                    double x = left + deltaHorizontal;
                    double y = top + deltaVertical;

                    thisDesignerItem.ItemArrangementModel.LocationX = x;
                    thisDesignerItem.ItemArrangementModel.LocationY = y;

                }
                else
                {
                    deltaHorizontal = Canvas.GetLeft(thisDesignerItem);
                    deltaVertical = Canvas.GetTop(thisDesignerItem);
                    MinLeft = double.IsNaN(deltaHorizontal) ? 0 : Math.Min(deltaHorizontal, MinLeft);
                    MinTop = double.IsNaN(deltaVertical) ? 0 : Math.Min(deltaVertical, MinTop);
                    MoveChange(designer, thisDesignerItem, e.HorizontalChange, e.VerticalChange, deltaHorizontal, deltaVertical, MinLeft, MinTop);
                }
            }
        }

        /// <summary>
        /// 移动旋转的控元素
        /// </summary>
        /// <param name="designerItem"></param>
        /// <param name="e"></param>
        public void MoveRotateItemMethod(List<DesignerItem> designerItems, DragDeltaEventArgs e, DesignerCanvas designer)
        {
            // One rotated delta is computed once and applied to every selected item.
            double x = 0;
            double y = 0;
            //坐标变换
            MakeMoveRange(Rect.Empty, Rect.Empty, e, ref x, ref y);

            foreach (DesignerItem designerItem in designerItems)
            {
                //未变换坐标
                double left = Canvas.GetLeft(designerItem);
                double top = Canvas.GetTop(designerItem);

                //当前左上角坐标计算
                double locationX = left + x;
                double locationY = top + y;

                // A group container is moved on the canvas, and each member listed in its ratio
                // table whose RootItem is this group is then placed by the ratios. With the group
                // at left 50, width 200 and ratio [2] 0.1, the member ends at left 70.
                if (designerItem.IsGroup)
                {
                    //更新群组所在位置
                    Canvas.SetLeft(designerItem, locationX);
                    Canvas.SetTop(designerItem, locationY);

                    //更新子控件定位
                    List<DesignerItem> lstGroupMembers = GroupService.GetGroupMembers(designerItem, designer).OfType<DesignerItem>().ToList<DesignerItem>();
                    foreach (DesignerItem child in lstGroupMembers)
                    {
                        if (designerItem.OrgGroupScaleList != null && designerItem.OrgGroupScaleList.ContainsKey(child) &&
                           child.RootItem != null && child.RootItem.Equals(designerItem))
                        {
                            List<double> rates = designerItem.OrgGroupScaleList[child];
                            Canvas.SetLeft(child, designerItem.Width * rates[2] + Canvas.GetLeft(designerItem));
                            Canvas.SetTop(child, designerItem.Height * rates[3] + Canvas.GetTop(designerItem));
                        }
                    }
                }
                else if (designerItem.ParentID == Guid.Empty)
                {
                    // A top-level non-group item is moved through its model; group members in the
                    // selection are skipped here because their group places them.
                    designerItem.ItemArrangementModel.LocationX = locationX;
                    designerItem.ItemArrangementModel.LocationY = locationY;
                }
            }
        }

        /// <summary>
        /// 移动控件
        /// </summary>
        /// <param name="designerItem"></param>
        /// <param name="e"></param>
        public void MoveItemMethod(double deltaHorizontal, double deltaVertical, List<DesignerItem> designerItems, DesignerCanvas designer)
        {
            // The first pass gathers the smallest left and top over the selection, with a NaN
            // position counting as 0; after it, left and top hold the last item's position.
            // MoveChange reads the current position itself.
            double MinLeft = double.MaxValue;
            double MinTop = double.MaxValue;

            double left = 0;
            double top = 0;

            foreach (DesignerItem item in designerItems)
            {
                left = Canvas.GetLeft(item);
                top = Canvas.GetTop(item);
                MinLeft = double.IsNaN(left) ? 0 : Math.Min(left, MinLeft);
                MinTop = double.IsNaN(top) ? 0 : Math.Min(top, MinTop);
            }

            foreach (DesignerItem thisDesignerItem in designerItems)
            {
                if (thisDesignerItem.IsGroup)
                {
                    // The group is moved by the delta, and its members are then re-placed from the
                    // ratios, so they follow the group without being moved twice.
                    MoveChange(designer, thisDesignerItem, deltaHorizontal, deltaVertical, left, top, MinLeft, MinTop);

                    #region 移动群组时,更新成员位置信息
                    List<DesignerItem> lstGroupMembers = GroupService.GetGroupMembers(thisDesignerItem, designer).OfType<DesignerItem>().ToList<DesignerItem>();
                    foreach (DesignerItem child in lstGroupMembers)
                    {
                        if (thisDesignerItem.OrgGroupScaleList != null && thisDesignerItem.OrgGroupScaleList.ContainsKey(child) &&
                            child.RootItem != null && child.RootItem.Equals(thisDesignerItem))
                        {
                            List<double> rates = thisDesignerItem.OrgGroupScaleList[child];
                            Canvas.SetLeft(child, thisDesignerItem.Width * rates[2] + Canvas.GetLeft(thisDesignerItem));
                            Canvas.SetTop(child, thisDesignerItem.Height * rates[3] + Canvas.GetTop(thisDesignerItem));
                        }
                    }
                    #endregion
                }
                else if (thisDesignerItem.ParentID == Guid.Empty)
                {
                    // Members with a ParentID are skipped on their own so that a group's members
                    // move only through their group.
                    MoveChange(designer, thisDesignerItem, deltaHorizontal, deltaVertical, left, top, MinLeft, MinTop);
                }
            }
        }
        /// <summary>
        /// 单个控件移动
        /// </summary>
        /// <param name="designerCanvas"></param>
        /// <param name="item"></param>
        /// <param name="deltaHorizontal"></param>
        /// <param name="deltaVertical"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="minLeft"></param>
        /// <param name="minTop"></param>
        public void MoveChange(DesignerCanvas designerCanvas, DesignerItem item, double deltaHorizontal, double deltaVertical, double left, double top,
            double minLeft, double minTop)
        {
            // The left, top and minimum parameters are replaced by the item's current Canvas
            // position. An unset Canvas.Left or Canvas.Top is NaN and is treated as 0, so an
            // unplaced item dragged by 5 ends at 5.
            left = Canvas.GetLeft(item);
            top = Canvas.GetTop(item);
            if (double.IsNaN(left))
                left = 0;
            if (double.IsNaN(top))
                top = 0;
            Canvas.SetLeft(item, left + deltaHorizontal);
            Canvas.SetTop(item, top + deltaVertical);
        }

        /// <summary>
        /// Shows the decorators again on this item and on every selected DesignerItem, except those
        /// with HideDecoratorAlways set. It is called on every left-button release, not only after
        /// a drag.
        /// </summary>
        public void MoveComplete(DesignerItem designerItem)
        {
            if (designerItem != null)
            {
                if (!designerItem.HideDecoratorAlways)
                {
                    designerItem.ShowDecorator = true;
                }
                DesignerCanvas designer = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
                if (designer != null)
                {
                    designer.SelectionService.CurrentSelection.ForEach(item =>
                    {
                        if (item is DesignerItem)
                        {
                            DesignerItem control = item as DesignerItem;
                            if (!control.HideDecoratorAlways)
                            {
                                control.ShowDecorator = true;
                            }
                        }
                    });
                }
            }
        }
        #endregion

        #region ---------------IDispose
        /// <summary>
        /// 设置当前控件数据资源
        /// </summary>
        public String CoursePageGuid { get; set; }

        /// <summary>
        /// Lets IDeleteRelease content release what it holds, then detaches the content from this
        /// item.
        /// </summary>
        public void Dispose()
        {
            if (Content is IDeleteRelease)
            {
                (Content as IDeleteRelease).ReleaseObject();
            }
            Content = null;
        }
        #endregion

        #region 备份控件属性
        /// <summary>
        /// 用于保存控件上次数据快照
        /// </summary>
        private XElement lastRecordProperty = new XElement("DesignerItem");
        /// <summary>
        /// 用于保存控件上次数据快照
        /// </summary>
        public XElement LastRecordProperty
        {
            get { return lastRecordProperty; }
            set { lastRecordProperty = value; }
        }

        /// <summary>
        /// 用于控件属性修改记录
        /// </summary>
        private XElement lastControlProperty = new XElement("DesignerItem");
        /// <summary>
        /// 用于控件属性修改记录
        /// </summary>
        public XElement LastControlProperty
        {
            get { return lastControlProperty; }
            set { lastControlProperty = value; }
        }
        #endregion

        #region [ 外链 ]

        public static readonly DependencyProperty LinkProperty =
            DependencyProperty.Register("Link", typeof(string), typeof(DesignerItem));
        /// <summary>
        /// Static and default true, so link clicks stay off for every item until some code sets it
        /// false.
        /// </summary>
        public static bool DisEnabledLink = true;
        /// <summary>
        /// 加链接
        /// </summary>
        /// <param name="link"></param>
        public void AddLink(string link)
        {
            this.Link = link;
        }
        /// <summary>
        /// 删除链接
        /// </summary>
        public void DelLink()
        {
            this.Link = null;
        }
        public string Link
        {
            get { return (string)GetValue(LinkProperty); }
            set { SetValue(LinkProperty, value); }
        }
        /// <summary>
        /// A link opens only when links are enabled, the left button is pressed, the item has a
        /// link, the static OpenLinkWindow callback is set and the parent canvas is in Play mode.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {

            if (DisEnabledLink)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Released)
                return;

            if (!string.IsNullOrEmpty(this.Link) && DesignerCanvas.OpenLinkWindow != null)
            {
                // Uses the cached canvas when one is set and looks it up from the visual parent
                // only when it is missing.
                if (designerCanvas == null)
                    designerCanvas = VisualTreeHelper.GetParent(this) as DesignerCanvas;
                if (designerCanvas != null && designerCanvas.DisplayMode == DisplayMode.Play)
                {
                    DesignerCanvas.OpenLinkWindow(this, this.Link, null);
                }
            }
        }
        #endregion

        public static Action<DesignerItem> DoItemContentClick { get; set; }

        public static Action<ISelectable> SelectedRecordEvent { get; set; }
    }
}
