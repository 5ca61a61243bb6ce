using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// 一页课件的设计画布：放置设计元素（<see cref="DesignerItem"/>），管理选择、动画、撤销记录，
    /// 处理拖放、移动和缩放的结束，以及页面保存时比较的上次记录
    /// </summary>
    public partial class DesignerCanvas : Canvas
    {
        public delegate void DropItemDelegate(EventArgs e);

        /// <summary>
        /// 有元素拖放到画布上
        /// </summary>
        public event DropItemDelegate DropItemEvent;

        /// <summary>
        /// 打开超链接窗口：发起的控件、当前链接、接收新链接的方法
        /// </summary>
        public static Action<FrameworkElement, string, Action<string>> OpenLinkWindow;

        /// <summary>
        /// 拖放图形名称到画布时创建图形：图形名称、放下位置、画布
        /// </summary>
        public Action<string, Point, DesignerCanvas> DrawShapeMethod;

        /// <summary>
        /// 选择改变后显示属性面板
        /// </summary>
        public Action GetPropertyGrid;

        public Action<UserControl> OnVideoFullScreen;
        public Action<UserControl> OnExitVideoFullScreen;
        public Action<UserControl> OnResetFileForVideoFullScreen;

        private SelectionService selectionService;
        private AnimationManager aniManager;
        private AnimationService animationService;
        private UndoRedo undoRedo;
        private bool hitTestBackgroundSet;

        public DesignerCanvas()
        {
            this.AllowDrop = true;
            this.LastRecordIndex = -1;
            this.Focusable = true;
        }

        #region 服务

        public SelectionService SelectionService
        {
            get
            {
                if (selectionService == null)
                {
                    selectionService = new SelectionService(this);
                }
                return selectionService;
            }
        }

        public AnimationManager AniManager
        {
            get
            {
                if (aniManager == null)
                {
                    aniManager = new AnimationManager(this);
                }
                return aniManager;
            }
            set { aniManager = value; }
        }

        public AnimationService AnimationService
        {
            get
            {
                if (animationService == null)
                {
                    animationService = new AnimationService(this);
                }
                return animationService;
            }
        }

        public UndoRedo UndoRedo
        {
            get
            {
                if (undoRedo == null)
                {
                    undoRedo = new UndoRedo();
                    undoRedo.Container = this;
                }
                return undoRedo;
            }
        }

        #endregion

        #region 状态

        public DisplayMode DisplayMode { get; set; }

        public MouseState mouseState { get; set; }

        /// <summary>
        /// 将要创建的元素类型
        /// </summary>
        public DesignerItemType designerItemType { get; set; }

        public PlateStyleType PlateStyleType { get; set; }

        /// <summary>
        /// 鼠标在画布上的位置
        /// </summary>
        public Point MousePoint { get; set; }

        public bool CanPaste { get; set; }

        /// <summary>
        /// 粘贴时的偏移
        /// </summary>
        public double XOffset { get; set; }

        public double YOffset { get; set; }

        public double CurrentScale { get; set; } = 1;

        public CoursePage CurrentCoursePage { get; set; }

        public string CoursewareID { get; set; }

        /// <summary>
        /// 全屏背景（放映时）
        /// </summary>
        public Brush BackgroundFull { get; set; }

        public string FillBrushType { get; set; }

        /// <summary>
        /// 页面动画名称
        /// </summary>
        public string AnimationName { get; set; }

        public bool AnimationShowStatus { get; set; }

        public bool IsHasEmptyPlate { get; set; }

        public bool IsPageNameChanged { get; set; }

        /// <summary>
        /// 版式控件的内容
        /// </summary>
        public PlateControlInfo PlateControlInfo { get; set; } = new PlateControlInfo();

        /// <summary>
        /// 当前选中的顶层元素
        /// </summary>
        public List<DesignerItem> currentItemList;

        public List<DesignerItem> CurrentItemList
        {
            get { return currentItemList; }
            set { currentItemList = value; }
        }

        #endregion

        #region 上次保存的记录（判断页面是否改变）

        /// <summary>
        /// 操作记录的位置，-1 表示这页还没有记录
        /// </summary>
        public int LastRecordIndex { get; set; }

        public bool IsChanged { get; set; }

        public string LastRecordBackground { get; set; }

        public string LastRecordName { get; set; }

        public int LastRecordCount { get; set; }

        public string LastRecordComment { get; set; }

        public XElement LastPageProperty { get; set; }

        #endregion

        #region 元素

        /// <summary>
        /// 以 content 创建设计元素，放在鼠标位置、置于最上层，并记入撤销。类型取 designerItemType；选中由调用方决定
        /// </summary>
        public DesignerItem CreateDesignerItem(FrameworkElement content)
        {
            DesignerItem item = new DesignerItem();
            item.ItemArrangementModel = new ArrangementModel();
            item.ItemAnimationNameModel = new AnimationNameModel();
            item.ChildTypeExtend = designerItemType;
            item.ItemName = GetAnimationName(designerItemType);
            item.Content = content;
            if (content != null)
            {
                if (!double.IsNaN(content.Width))
                {
                    item.ItemArrangementModel.Width = content.Width;
                }
                if (!double.IsNaN(content.Height))
                {
                    item.ItemArrangementModel.Height = content.Height;
                }
            }
            item.ItemArrangementModel.LocationX = MousePoint.X;
            item.ItemArrangementModel.LocationY = MousePoint.Y;
            item.SetValue(Canvas.LeftProperty, MousePoint.X);
            item.SetValue(Canvas.TopProperty, MousePoint.Y);
            int zIndex = this.Children.OfType<DesignerItem>().Select(x => Canvas.GetZIndex(x)).DefaultIfEmpty(-1).Max() + 1;
            item.ItemArrangementModel.ZIndex = zIndex;
            Canvas.SetZIndex(item, zIndex);
            this.Children.Add(item);

            var records = new List<ChangeRepresentationObject>();
            records.Add(UndoRedo.PushInUndoForInsert(item));
            UndoRedo.InsertObjectforUndoRedo(records);
            IsChanged = true;
            return item;
        }

        /// <summary>
        /// 元素的默认名称：类型名加上页内同类元素的序号
        /// </summary>
        public string GetAnimationName(DesignerItemType type)
        {
            int count = this.Children.OfType<DesignerItem>().Count(x => x.ChildTypeExtend == type);
            return type.ToString() + " " + (count + 1);
        }

        /// <summary>
        /// 取当前选中的顶层元素到 CurrentItemList，再显示属性面板
        /// </summary>
        public void GetCurrentDesingerItem()
        {
            CurrentItemList = SelectionService.CurrentSelection.OfType<DesignerItem>()
                .Where(x => x.IsSelected && x.ParentID == Guid.Empty).ToList();
            if (GetPropertyGrid != null)
            {
                GetPropertyGrid();
            }
        }

        /// <summary>
        /// 按当前层次重新编号 ZIndex（0 起连续）
        /// </summary>
        public void UpdateZIndex()
        {
            List<DesignerItem> items = this.Children.OfType<DesignerItem>().OrderBy(x => Canvas.GetZIndex(x)).ToList();
            for (int i = 0; i < items.Count; i++)
            {
                Canvas.SetZIndex(items[i], i);
                if (items[i].ItemArrangementModel != null)
                {
                    items[i].ItemArrangementModel.ZIndex = i;
                }
            }
        }

        /// <summary>
        /// 放回元素（撤销删除、重做插入）
        /// </summary>
        public void AddWrapper(DesignerItem item)
        {
            if (item != null && !this.Children.Contains(item))
            {
                this.Children.Add(item);
            }
        }

        /// <summary>
        /// 移走元素（撤销插入、重做删除）
        /// </summary>
        public void RemoveWrapper(DesignerItem item)
        {
            if (item != null && this.Children.Contains(item))
            {
                item.IsSelected = false;
                this.Children.Remove(item);
            }
        }

        /// <summary>
        /// 移动结束：位置改变的顶层选中元素记入撤销，再以当前位置为原始位置
        /// </summary>
        public void MoveWrapper()
        {
            var records = new List<ChangeRepresentationObject>();
            foreach (DesignerItem item in SelectedTopItems())
            {
                Point now = new Point(Canvas.GetLeft(item), Canvas.GetTop(item));
                if (now != item.OriginalPoint)
                {
                    records.Add(UndoRedo.PushInUndoForMove(item.OriginalPoint, item));
                }
            }
            if (records.Count > 0)
            {
                UndoRedo.InsertObjectforUndoRedo(records);
                IsChanged = true;
            }
            RecordOriginal();
        }

        /// <summary>
        /// 缩放结束：大小或位置改变的顶层选中元素记入撤销，再以当前值为原始值
        /// </summary>
        public void ResizeWrapper()
        {
            var records = new List<ChangeRepresentationObject>();
            foreach (DesignerItem item in SelectedTopItems())
            {
                Point now = new Point(Canvas.GetLeft(item), Canvas.GetTop(item));
                if (now != item.OriginalPoint || item.Width != item.OriginalWidth || item.Height != item.OriginalHeight)
                {
                    records.Add(UndoRedo.PushInUndoForResize(item.OriginalPoint, item.OriginalWidth, item.OriginalHeight, item));
                }
            }
            if (records.Count > 0)
            {
                UndoRedo.InsertObjectforUndoRedo(records);
                IsChanged = true;
            }
            RecordOriginal();
        }

        private IEnumerable<DesignerItem> SelectedTopItems()
        {
            return SelectionService.CurrentSelection.OfType<DesignerItem>()
                .Where(x => x.IsSelected && x.ParentID == Guid.Empty && this.Children.Contains(x)).ToList();
        }

        /// <summary>
        /// 记下顶层元素的位置和大小，移动、缩放结束时与之比较
        /// </summary>
        private void RecordOriginal()
        {
            foreach (DesignerItem item in this.Children.OfType<DesignerItem>())
            {
                item.OriginalPoint = new Point(Canvas.GetLeft(item), Canvas.GetTop(item));
                item.OriginalWidth = item.Width;
                item.OriginalHeight = item.Height;
                if (item.ItemArrangementModel != null)
                {
                    item.OriginalAngle = item.ItemArrangementModel.RotateAngle;
                }
            }
        }

        /// <summary>
        /// 元素（旋转后）在画布上占的矩形
        /// </summary>
        public Rect GetBoundingRectangle(DesignerItem item)
        {
            double angle = item.ItemArrangementModel != null ? item.ItemArrangementModel.RotateAngle : 0;
            return RotatedBounds.Get(Canvas.GetLeft(item), Canvas.GetTop(item), item.ActualWidth, item.ActualHeight, angle,
                item.RenderTransformOrigin.X, item.RenderTransformOrigin.Y);
        }

        /// <summary>
        /// 多个元素共同占的矩形
        /// </summary>
        public Rect GetBoundingRectangle(IEnumerable<DesignerItem> items)
        {
            Rect rect = Rect.Empty;
            foreach (DesignerItem item in items)
            {
                rect.Union(GetBoundingRectangle(item));
            }
            return rect;
        }

        #endregion

        #region 拖放图形

        /// <summary>
        /// 拖动期间画布接收拖放：没有背景时用透明背景
        /// </summary>
        public void SetHitTestVisible()
        {
            this.IsHitTestVisible = true;
            if (this.Background == null)
            {
                this.Background = Brushes.Transparent;
                hitTestBackgroundSet = true;
            }
        }

        public void ClearHitTestVisible()
        {
            if (hitTestBackgroundSet)
            {
                this.Background = null;
                hitTestBackgroundSet = false;
            }
        }

        public void CancelDrawShape()
        {
            DrawShapeMethod = null;
            mouseState = MouseState.Normal;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            Point position = e.GetPosition(this);
            MousePoint = position;
            string shapeName = e.Data.GetDataPresent(DataFormats.StringFormat) ? e.Data.GetData(DataFormats.StringFormat) as string : null;
            if (DrawShapeMethod != null && !string.IsNullOrEmpty(shapeName))
            {
                Action<string, Point, DesignerCanvas> draw = DrawShapeMethod;
                DrawShapeMethod = null;
                draw(shapeName, position, this);
                IsChanged = true;
            }
            if (DropItemEvent != null)
            {
                DropItemEvent(e);
            }
            e.Handled = true;
        }

        #endregion

        #region 元素的位置、大小和旋转跟随 ItemArrangementModel

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            DesignerItem item = visualAdded as DesignerItem;
            if (item != null)
            {
                BindArrangement(item);
            }
        }

        /// <summary>
        /// 元素放到画布上时，把 Canvas.Left/Top、ZIndex、大小和旋转角度双向绑定到它的 ItemArrangementModel。
        /// 模型还没有大小时取元素自己的大小；两者都没有时元素先按内容定大小，再记入模型
        /// </summary>
        private static void BindArrangement(DesignerItem item)
        {
            if (BindingOperations.IsDataBound(item, Canvas.LeftProperty))
            {
                return;
            }
            if (item.ItemArrangementModel == null)
            {
                item.ItemArrangementModel = new ArrangementModel();
            }
            ArrangementModel model = item.ItemArrangementModel;
            if (!double.IsNaN(Canvas.GetLeft(item)) && model.LocationX == 0 && model.LocationY == 0)
            {
                model.LocationX = Canvas.GetLeft(item);
                model.LocationY = double.IsNaN(Canvas.GetTop(item)) ? 0 : Canvas.GetTop(item);
            }
            if (model.Width <= 0 && !double.IsNaN(item.Width))
            {
                model.Width = item.Width;
            }
            if (model.Height <= 0 && !double.IsNaN(item.Height))
            {
                model.Height = item.Height;
            }
            if (model.ZIndex == 0 && Canvas.GetZIndex(item) != 0)
            {
                model.ZIndex = Canvas.GetZIndex(item);
            }
            Bind(item, Canvas.LeftProperty, "LocationX");
            Bind(item, Canvas.TopProperty, "LocationY");
            Bind(item, Canvas.ZIndexProperty, "ZIndex");
            // Neither the model nor the item has a size yet: the item takes its content's size at its first
            // layout, and that size goes to the model.
            if (model.Width <= 0 || model.Height <= 0)
            {
                if (model.Width <= 0)
                {
                    model.Width = double.NaN;
                }
                if (model.Height <= 0)
                {
                    model.Height = double.NaN;
                }
                SizeChangedEventHandler handler = null;
                handler = (s, e) =>
                {
                    item.SizeChanged -= handler;
                    if (item.ItemArrangementModel != null)
                    {
                        if (double.IsNaN(item.ItemArrangementModel.Width))
                        {
                            item.ItemArrangementModel.Width = item.ActualWidth;
                        }
                        if (double.IsNaN(item.ItemArrangementModel.Height))
                        {
                            item.ItemArrangementModel.Height = item.ActualHeight;
                        }
                    }
                };
                item.SizeChanged += handler;
            }
            Bind(item, FrameworkElement.WidthProperty, "Width");
            Bind(item, FrameworkElement.HeightProperty, "Height");

            TransformGroup group = item.RenderTransform as TransformGroup;
            if (group == null)
            {
                group = new TransformGroup();
                item.RenderTransform = group;
            }
            RotateTransform rotate = new RotateTransform();
            BindingOperations.SetBinding(rotate, RotateTransform.AngleProperty, new Binding("ItemArrangementModel.RotateAngle") { Source = item });
            group.Children.Insert(0, rotate);
        }

        private static void Bind(DesignerItem item, DependencyProperty property, string modelProperty)
        {
            item.SetBinding(property, new Binding("ItemArrangementModel." + modelProperty) { Source = item, Mode = BindingMode.TwoWay });
        }

        #endregion

        #region 鼠标

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            RecordOriginal();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // A click on the empty canvas ends the selection.
            if (e.Source == this)
            {
                SelectionService.ClearSelection();
                this.Focus();
                GetCurrentDesingerItem();
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            MousePoint = e.GetPosition(this);
        }

        #endregion
    }
}
