/*
 * Runs the atomic structure tool panel of the courseware editor: clicking a palette image inserts
 * a diagram on the current page's designer canvas, dragging it inserts the diagram where it is
 * dropped, and the zoom commands resize selected atomic structure items. Each palette image sits
 * in a RadioButton whose Tag selects either one of four blank diagram layouts or a prefilled
 * diagram of one of the first twenty elements. A press sets a click flag and subscribes DropItem
 * to the canvas Drop event. A drop clears the flag and inserts at the drop point; otherwise the
 * release inserts at the default location. Every insertion path unsubscribes the handler again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.Entity;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.AtomStruct
{
    public class AtomicStructureToolMainViewModel : ObservableObject
    {
        /// <summary>
        /// Both zoom flags start enabled. Only ZoomInOrOutExecute changes them when a selected item
        /// crosses the size limits.
        /// </summary>
        private bool _isZoomInButtonEnable = true;

        public bool IsZoomInButtonEnable
        {
            get { return _isZoomInButtonEnable; }
            set
            {
                _isZoomInButtonEnable = value;
                Notify("IsZoomInButtonEnable");
            }
        }

        private bool _isZoomOutButtonEnable = true;

        public bool IsZoomOutButtonEnable
        {
            get { return _isZoomOutButtonEnable; }
            set
            {
                _isZoomOutButtonEnable = value;
                Notify("IsZoomOutButtonEnable");
            }
        }
        /// <summary>
        /// Must be set before any mouse or zoom command runs, because those handlers read
        /// Course.CurrentPage with no null check; only InsertAtomicStructureExecute tests it.
        /// </summary>
        public TeacherAssistant.CoursewareEditor.PageManager.Courseware Course { get; set; }
        public DelegateCommand<object> InsertAtomicStructureCommand { get; protected set; }

        public DelegateCommand<MouseButtonEventArgs> PreviewMouseLeftButtonDownCommand { get; protected set; }
        public DelegateCommand<MouseButtonEventArgs> PreviewMouseLeftButtonUpCommand { get; protected set; }
        public DelegateCommand<MouseEventArgs> PreviewMouseMoveCommand { get; protected set; }
        public DelegateCommand<string> ZoomInOrOutCommand { get; protected set; }
        /// <summary>
        /// Static, so a single handler is shared by every instance; InsertAtomicStructureExecute
        /// raises it with the current course.
        /// </summary>
        public static Action<Courseware> InsertAtomExecuted;

        public AtomicStructureToolMainViewModel()
        {
            // Position i holds the element whose atomic number is i + 1, so AddCommAtom reads it
            // with atomIndex - 1 (for example 6 gives "C").
            _commAtoms = new string[] { "H", "He", "Li", "Be", "B", "C", "N", "O", "F", "Ne",
                "Na", "Mg", "Al", "Si", "P", "S", "Cl", "Ar", "K", "Ca" };
            InsertAtomicStructureCommand = new DelegateCommand<object>(InsertAtomicStructureExecute);
            PreviewMouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(PreviewMouseLeftButtonDownExecute);
            PreviewMouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(PreviewMouseLeftButtonUpExecute);
            PreviewMouseMoveCommand = new DelegateCommand<MouseEventArgs>(PreviewMouseMoveExecute);

            ZoomInOrOutCommand = new DelegateCommand<string>(ZoomInOrOutExecute);
            
        }

        private bool _isDoingClick; // 取消拖动行为的标记变量
        private string[] _commAtoms;    // 20 common atoms

        private void PreviewMouseLeftButtonDownExecute(MouseButtonEventArgs e)
        {
            _isDoingClick = true;

            // Removing before adding keeps repeated presses from stacking several subscriptions,
            // so a single drop inserts a single item.
            Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
            Course.CurrentPage.DesingerCanvas.Drop += DropItem;

            // Marking the press handled keeps it from reaching later handlers for this event.
            e.Handled = true;
        }

        private void PreviewMouseLeftButtonUpExecute(MouseButtonEventArgs e)
        {
            // Only presses that land on a palette Image count; the image's parent RadioButton
            // carries the Tag code.
            if (!(e.Source is Image))
            {
                return;
            }

            RadioButton radiobtn = (e.Source as Image).Parent as RadioButton;

            // The flag is still set only when no drop happened since the press. The item is then
            // added with isPosValid false, so the Point(0,0) is ignored and the item keeps the
            // location CreateDesignerItem gives it.
            if (_isDoingClick)
            {
                _isDoingClick = false;
                AddStructOrAtom(radiobtn.Tag as string, new Point(0.0, 0.0), false);
                Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
            }
        }

        private void PreviewMouseMoveExecute(MouseEventArgs e)
        {
            // A drag starts only while the left button is held over a palette Image.
            if (e.LeftButton != MouseButtonState.Pressed || !(e.Source is Image))
            {
                return;
            }

            RadioButton radiobtn = (e.Source as Image).Parent as RadioButton;
            DataObject data = new DataObject(typeof(RadioButton), radiobtn);

            // DoDragDrop blocks until the drag ends, so DropItem runs inside this call. The canvas
            // is made hit-test visible just for that span so it can receive the drop.
            Course.CurrentPage.DesingerCanvas.SetHitTestVisible();
            DragDrop.DoDragDrop(radiobtn, data, DragDropEffects.Copy);
            Course.CurrentPage.DesingerCanvas.ClearHitTestVisible();
        }

        private void DropItem(object sender, DragEventArgs e)
        {
            // Clearing the flag here stops the following button release from inserting a second
            // copy of the same item.
            _isDoingClick = false;

            RadioButton btn = e.Data.GetData(typeof(RadioButton)) as RadioButton;

            if (btn == null)
            {
                CommonUtils.Logger.Log.Error("拖放操作Data异常");
                Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
                return;
            }

            // The drop point is taken relative to the canvas, so it can be used directly as the
            // item's location.
            Point pos = e.GetPosition(Course.CurrentPage.DesingerCanvas);
            AddStructOrAtom(btn.Tag as string, pos, true);

            (sender as DesignerCanvas).SelectionService.ClearSelection();

            Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
        }

        private void AddStructOrAtom(string arg, Point pos, bool isPosValid)
        {
            // A tag such as "#11" is a 1-based atomic number and gives a prefilled sodium diagram.
            // A plain number such as "2" is a blank layout type from 0 to 3. A parse failure is
            // caught and only unsubscribes the drop handler.
            if (arg.StartsWith("#"))     // 常见原子
            {
                try
                {
                    int index = int.Parse(arg.Substring(1));
                    AddCommAtom(index, pos, isPosValid);
                }
                catch (Exception)
                {
                    Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
                }
                
            }
            else    // 结构示意图
            {
                try
                {
                    int type = int.Parse(arg);

                    AddStruct(type, pos, isPosValid);
                }
                catch (Exception)
                {
                    Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
                }
            }
            
            // Runs on success and failure alike, so the drop subscription never outlives one
            // insertion attempt.
            Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
        }

        private void InsertAtomicStructureExecute(object obj)
        {
            // The only entry point that checks Course before using it; with no course the event is
            // not raised.
            if (Course == null)
            {
                return;
            }

            InsertAtomExecuted?.Invoke(Course);
        }

        /// <summary>
        /// Builds a blank diagram of the given layout, wraps it in a designer item, links its view
        /// model to that item, makes it the only selected item and focuses it. Any exception is
        /// logged and the drop handler removed.
        /// </summary>
        private void AddStruct(int type, Point pos, bool isPosValid)
        {
            try
            {
                DesignerCanvas canvas = Course.CurrentPage.DesingerCanvas;
                // 添加原子前，先将之前选中对象全部取消选中
                canvas.SelectionService.CurrentSelection.ForEach(s => { s.IsSelected = false; });

                UserControl control = null;
                // Each layout has its own fixed starting size; layouts C and D are wider to fit
                // their content.
                switch (type)
                {
                    case 0:
                        control = new AtomicStructureControlA() { Width = 450, Height = 350 };
                        break;
                    case 1:
                        control = new AtomicStructureControlB() { Width = 450, Height = 350 };
                        break;
                    case 2:
                        control = new AtomicStructureControlC() { Width = 540, Height = 350 };
                        break;
                    case 3:
                        control = new AtomicStructureControlD() { Width = 570, Height = 350 };
                        break;
                }
                canvas.designerItemType = DesignerItemType.AtomicStructureExt;  // 为原子结构扩充子项类型
                var item = canvas.CreateDesignerItem(control);

                double minWidth = 100.0;
                item.MinWidth = minWidth;
                // The minimum keeps the control's aspect ratio at a width of 100. For layout A
                // (450×350) that is round(100×350/450) = 78; for D (570×350) it is round(61.4) =
                // 61.
                item.MinHeight = Math.Round(minWidth * control.Height / control.Width);

                item.ChildTypeExtend = DesignerItemType.AtomicStructureExt;     // 为原子结构扩充子项类型
                // The view model comes from the control's DataContext. It is given the wrapping
                // item and the layout type, which ZoomInOrOutExecute and the view model rely on
                // later.
                var atomStructVM = control.DataContext as AtomicStructureViewModel;
                atomStructVM.ContainerItem = item;
                atomStructVM.AtomStructType = type;

                // When the position is not valid, the location is left as CreateDesignerItem set
                // it.
                if (isPosValid)
                {
                    item.ItemArrangementModel.LocationX = pos.X;
                    item.ItemArrangementModel.LocationY = pos.Y;
                }

                item.IsEditing = false;
                // 将新创建的对象添加到当前选中的集合中
                canvas.SelectionService.CurrentSelection.Add(item);
                // 为了让新创建的对象选中后画选定框，这里设置一下新创建对象的焦点
                item.Focus();
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error("插入原子结构示意图失败", ex);
                Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
            }
        }

        /// <summary>
        /// 添加常用原子的示意图
        /// </summary>
        /// <param name="atomIndex">原子顺序</param>
        /// <param name="pos">放置坐标</param>
        /// <param name="isPosValid">放置坐标是否有效</param>
        private void AddCommAtom(int atomIndex, Point pos, bool isPosValid)
        {
            try
            {
                DesignerCanvas canvas = Course.CurrentPage.DesingerCanvas;
                // 添加原子前，先将之前选中对象全部取消选中
                canvas.SelectionService.CurrentSelection.ForEach(s => { s.IsSelected = false; });

                // Every common atom uses layout C at 540×350 and fills its text boxes directly.
                AtomicStructureControlC control = new AtomicStructureControlC() { Width = 540, Height = 350 };
                control.tbxAtomCore.Text = atomIndex.ToString();
                // An index outside 1–20 makes this lookup throw, and the catch below logs it, so
                // no item is created.
                control.tbxAtom.Text = _commAtoms[atomIndex - 1];
                control.asvm.AtomStructType = (int)AtomStructType.AtomStructTypeC;    // 必须在这里设置一下，否则后面的字号会被改成翻倍
                control.asvm.AdjustAtomTextBoxWidth(control.tbxAtom);

                // Shell counts follow 2, 8, 8 filling: for index 3 (Li) the shells are 2 and 1,
                // for index 17 (Cl) they are 2, 8, 7, and for index 20 (Ca) they are 2, 8, 8, 2.
                // Extra shells are made visible and the shell count set to match.
                if (atomIndex <= 2)                                 // 第一周期
                {
                    control.tbxShell1.Text = atomIndex.ToString();
                }
                else if (atomIndex <= 10)                           // 第二周期
                {
                    control.tbxShell1.Text = "2";
                    control.tbxShell2.Text = (atomIndex - 2).ToString();
                    control.asvm.Shell2Visible = Visibility.Visible;
                    control.asvm.CurrentShellCount = 2;     // 必须和上面几个一起手动设置一下，否则会出现原子内层电子层异常现象
                }
                else if (atomIndex <= 18)                           // 第三周期
                {
                    control.tbxShell1.Text = "2";
                    control.tbxShell2.Text = "8";
                    control.tbxShell3.Text = (atomIndex - 10).ToString();
                    control.asvm.Shell2Visible = Visibility.Visible;
                    control.asvm.Shell3Visible = Visibility.Visible;
                    control.asvm.CurrentShellCount = 3;
                }
                else                                                // 第四周期
                {
                    control.tbxShell1.Text = "2";
                    control.tbxShell2.Text = "8";
                    control.tbxShell3.Text = "8";
                    control.tbxShell4.Text = (atomIndex - 18).ToString();
                    control.asvm.Shell2Visible = Visibility.Visible;
                    control.asvm.Shell3Visible = Visibility.Visible;
                    control.asvm.Shell4Visible = Visibility.Visible;
                    control.asvm.CurrentShellCount = 4;
                }

                canvas.designerItemType = DesignerItemType.AtomicStructureExt;  // 为原子结构扩充子项类型
                var item = canvas.CreateDesignerItem(control);
                item.ChildTypeExtend = DesignerItemType.AtomicStructureExt;     // 为原子结构扩充子项类型
                control.asvm.ContainerItem = item;
                // The type is set again after the item is created, in addition to the earlier
                // assignment made before the text width is adjusted.
                control.asvm.AtomStructType = (int)AtomStructType.AtomStructTypeC;

                if (isPosValid)
                {
                    item.ItemArrangementModel.LocationX = pos.X;
                    item.ItemArrangementModel.LocationY = pos.Y;
                }

                item.IsEditing = false;
                // 将新创建的对象添加到当前选中的集合中
                canvas.SelectionService.CurrentSelection.Add(item);
                // 最小尺寸在设置完item属性后再设置
                item.MinWidth = 100.0;
                // 65 equals round(100×350/540), the same ratio AddStruct would give layout C.
                item.MinHeight = 65.0;
                // 为了让新创建的对象选中后画选定框，这里设置一下新创建对象的焦点
                item.Focus();
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error("插入原子结构示意图失败", ex);
                Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
            }
        }

        private void ZoomInOrOutExecute(string arg)
        {
            // Each selected item that is an atomic structure with an AtomicStructureViewModel is
            // resized in place; other items are skipped.
            foreach (ISelectable item in Course.CurrentPage.DesingerCanvas.SelectionService.CurrentSelection)
            {
                DesignerItem designerItem = item as DesignerItem;
                IAtomComm commItem = designerItem.Content as IAtomComm;

                if (designerItem.ChildTypeExtend != DesignerItemType.AtomicStructureExt)
                {
                    continue;
                }

                var atomStruct = (designerItem.Content as UserControl).DataContext as AtomicStructureViewModel;
                if (atomStruct == null)
                {
                    continue;
                }

                double mag = 1.0;   // 缩放倍数
                double offset = 1.0;    // 对应每次缩放量(基数)相对于原尺寸的偏移量

                if ("+".Equals(arg))
                {
                    // If an item is already past the zoom-in limit, the return ends the whole
                    // command, so items later in the selection are not resized either.
                    if (designerItem.Height > 768.0 || designerItem.Width > 1024.0)
                    {
                        IsZoomInButtonEnable = false;
                        commItem.VM.CanZoomInByButton = false;
                        return;
                    }

                    // Each press scales by 1.1 or 0.9: 450×350 grows to 495×385 and shrinks to
                    // 405×315. Any other argument leaves both factors at 1.0, so only the scales
                    // below are recomputed.
                    offset += 0.1;
                    mag += 0.1;

                    IsZoomOutButtonEnable = true;
                    commItem.VM.CanZoomOutByButton = true;
                }
                else if ("-".Equals(arg))
                {
                    // If an item is already below the zoom-out limit, the return likewise stops
                    // processing the remaining selection.
                    if (designerItem.Height < 75.0 || designerItem.Width < 100.0)
                    {
                        IsZoomOutButtonEnable = false;
                        commItem.VM.CanZoomOutByButton = false;
                        return;
                    }

                    offset -= 0.1;  // 缩小
                    mag -= 0.1;

                    IsZoomInButtonEnable = true;
                    commItem.VM.CanZoomInByButton = true;
                }
                
                designerItem.Height *= mag;    // 必须手动调整一下DesignerItem尺寸否则放大后出现反走样导致锯齿，原因尚不明确，可能与点击方式有关
                // offset and mag always hold the same factor, so width and height change together
                // and the aspect ratio is kept.
                designerItem.Width *= offset;
                // 处理各种相对尺寸的控件(如DashedLine依赖于Label)
                commItem.VM.MyScaleX = designerItem.Width / commItem.VM.OuterGrid.Width;
                // The content scale is the item size over the view model's OuterGrid size, so
                // inner parts stretch with the item.
                commItem.VM.MyScaleY = designerItem.Height / commItem.VM.OuterGrid.Height;

                // Checked again after resizing so the button is disabled as soon as a limit is
                // crossed: 110×85 shrinks to 99×76.5, and the width under 100 disables zoom-out.
                if (designerItem.Height < 75.0 || designerItem.Width < 100.0)
                {
                    IsZoomOutButtonEnable = false;
                    commItem.VM.CanZoomOutByButton = false;
                }

                // The same check for growth: 1000×700 grows to 1100×770, which passes both limits
                // and disables zoom-in.
                if (designerItem.Height > 768.0 || designerItem.Width > 1024.0)
                {
                    IsZoomInButtonEnable = false;
                    commItem.VM.CanZoomInByButton = false;
                }
            }
        }
    }
}
