/*
 * Backs the courseware editor's top toolbar. It exposes DelegateCommands that the toolbar view
 * binds to, and most of them close a popup and then ask an element factory, the page's designer
 * canvas or a subject helper to add a new element to Course's current page. Assigning Course also
 * sets the subject flags that decide which assistant-tool buttons are shown. Shapes are inserted
 * through a small press, release and drag state kept in IsShapeMouseDown and ShapeName. The popup
 * flags, subject flags and book-store state raise PropertyChanged through Notify. Commands read
 * Course and Course.CurrentPage only when they run, so Course must be assigned before the toolbar
 * is used.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.Table;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.View;
using Quanevel.Common.ManageUserBehavior;
using ShapeControl = TeacherAssistant.CoursewareEditor.Core.DesignerItem;
using System.Windows;
using System.IO;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.ViewModel;
using System.IO.Packaging;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;

/// <summary>
/// 工具栏视图模型
/// </summary>

#endregion

namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    /// <summary>
    /// 工具栏控件
    /// </summary>
    public class TopControlViewModel : TopControlViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Course. Assign it through the Course property so SetSubject refreshes
        /// the subject flags. SetAddSomePageDo reads this field directly.
        /// </summary>
        private TeacherAssistant.CoursewareEditor.PageManager.Courseware course;

        /// <summary>
        /// 添加文本命令
        /// </summary>
        public DelegateCommand<UserControl> AddTextEditor { get; private set; }

        /// <summary>
        /// 添加文件命令
        /// </summary>
        public DelegateCommand<string> AddFileDisplayer { get; private set; }

        /// <summary>
        /// 图形按钮点击命令
        /// </summary>
        public DelegateCommand<object> ShapeButtonClick { get; private set; }

        /// <summary>
        /// 添加表格命令
        /// </summary>
        public DelegateCommand<UserControl> AddTable { get; private set; }

        /// <summary>
        /// 表格鼠标触发命令
        /// </summary>
        public DelegateCommand<List<int>> TableMouseMove { get; private set; }

        /// <summary>
        /// 表格鼠标按下命令
        /// </summary>
        public DelegateCommand<List<int>> TableMouseDown { get; private set; }

        /// <summary>
        /// 表格表格添加按钮
        /// </summary>
        public DelegateCommand<List<int>> TableAddButton { get; private set; }

        /// <summary>
        /// 图形鼠标操作标示
        /// </summary>
        private bool IsShapeMouseDown;

        /// <summary>
        /// 图形鼠标按下命令
        /// </summary>
        public DelegateCommand<string> ShapeMouseDown { get; private set; }

        /// <summary>
        /// 图形鼠标弹起命令
        /// </summary>
        public DelegateCommand<string> ShapeMouseUp { get; private set; }

        /// <summary>
        /// 图形鼠标移动命令
        /// </summary>
        public DelegateCommand<string> ShapeMouseMove { get; private set; }

        /// <summary>
        /// 显示试题弹窗
        /// </summary>
        public DelegateCommand<Popup> ShowTestQuestionBox { get; private set; }

        /// <summary>
        /// 新建测试题
        /// </summary>
        public DelegateCommand<Button> AddTestQuestion { get; private set; }

        /// <summary>
        /// 添加资源命令
        /// </summary>
        public DelegateCommand<Button> AddResource { get; private set; }

        /// <summary>
        /// 添加文本朗读命令
        /// </summary>
        public DelegateCommand<Button> AddTextRead { get; private set; }

        /// <summary>
        /// 添加拓展朗读命令
        /// </summary>
        public DelegateCommand<Button> AddExtendedRead { get; private set; }

        /// <summary>
        /// 添加名人名片命令
        /// </summary>
        public DelegateCommand<Button> AddCelebrityCard { get; private set; }

        /// <summary>
        /// 添加学科工具命令
        /// </summary>
        public DelegateCommand<Button> AddSubjectTool { get; private set; }

        /// <summary>
        /// 添加参考资料
        /// </summary>
        public DelegateCommand<Window> ReferenceMaterial { get; private set; }

        /// <summary>
        /// 跳转资源商店
        /// </summary>
        public DelegateCommand<Window> GotoBookStore { get; private set; }


        public DelegateCommand<Button> AddMathAssistantTool { get; protected set; }

        /// <summary>
        /// Bound to InsertEquationExecuted, which closes the passed popup and hands Course to the
        /// shared subject helper.
        /// </summary>
        public DelegateCommand<Popup> InsertEquation { get; protected set; }

        /// <summary>
        /// 插入物理助手工具
        /// </summary>
        public DelegateCommand<Popup> InsertAssistantToolPhy { get; protected set; }
        /// <summary>
        /// 插入化学助手工具
        /// </summary>
        public DelegateCommand<Popup> InsertAssistantToolChe { get; protected set; }

        /// <summary>
        /// Bound to HaiCiToolExecute, which closes the passed popup and inserts a HaiciTranslater
        /// element.
        /// </summary>
        public DelegateCommand<Popup> HaiCiToolCommand { get; protected set; }

       /// <summary>
       /// 插入化学结构式工具
       /// </summary>
       public DelegateCommand<Popup> InsertAtomStructCommand { get; protected set; }

        /// <summary>
        /// 插入图集
        /// </summary>
        public DelegateCommand<Popup> AddGalleryCommand { get; protected set; }

        /// <summary>
        /// 插入时间轴
        /// </summary>
        public DelegateCommand<Popup> AddTimeAxisCommand { get; protected set; }

        /// <summary>
        /// 插入知识树（知识图谱）
        /// </summary>
        public DelegateCommand<Popup> AddKnowledgeTreeCommand { get; protected set; }

        /// <summary>
        /// 插入刮刮乐（猜猜猜模板）
        /// </summary>
        public DelegateCommand<Popup> AddFlopCommand { get; protected set; }

        /// <summary>
        /// 插入转盘
        /// </summary>
        public DelegateCommand<Popup> AddDialCommand { get; protected set; }

        /// <summary>
        /// 插入分类（分类判断2.0）
        /// </summary>
        public DelegateCommand<Popup> AddClassificationCommand { get; protected set; }

        /// <summary>
        /// 插入完型填空
        /// </summary>
        public DelegateCommand<Popup> AddClozeTestCommand { get; protected set; }

        /// <summary>
        /// 插入客观填空
        /// </summary>
        public DelegateCommand<Popup> AddObjectiveFillTestCommand { get; protected set; }
        /// <summary>
        /// 插入填空
        /// </summary>
        public DelegateCommand<Popup> AddFillTestCommand { get; protected set; }

        /// <summary>
        /// Every assignment stores the courseware and recomputes the subject flags. Assigning null
        /// keeps the previous flags, because SetSubject returns early.
        /// </summary>
        public TeacherAssistant.CoursewareEditor.PageManager.Courseware Course
        {
            get { return course; }
            set
            {
                course = value;
                this.SetSubject(course);
            }
        }

        #region 学科工具 类型

        /// <summary>
        /// 设置课件对应的学科助手工具是否显示
        /// </summary>
        /// <param name="course"></param>
        private void SetSubject(TeacherAssistant.CoursewareEditor.PageManager.Courseware course)
        {
            // A null courseware leaves the flags from the last non-null courseware in place.
            if (course == null)
            {
                return;
            }

            // All flags are reset first, so at most one subject flag is true afterwards.
            // HasAssistantTool starts as true and only the default branch clears it. IsCh is not
            // touched here.
            this.HasAssistantTool = true;
            this.IsMath = false;
            this.IsEn = false;
            this.IsPhy = false;
            this.IsChe = false;

            // SubjectID is compared as a string. For example, "4" sets only IsPhy and keeps
            // HasAssistantTool true. Any other id, including "2" or null, reaches default and
            // hides the assistant tools.
            switch (course.SubjectID)
            {
                case "1":
                    this.IsMath = true;
                    break;
                case "3":
                    this.IsEn = true;
                    break;
                case "4":
                    this.IsPhy = true;
                    break;
                case "5":
                    this.IsChe = true;
                    break;
                default:
                    this.HasAssistantTool = false;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public TopControlViewModel()
        {
            // Several lambdas here ignore the command parameter. For instance, the text editor is
            // created from Course alone and the bound UserControl is never used.
            AddTextEditor = new DelegateCommand<UserControl>(w => { AddTextEditorExecuted(); });

            // The parameter is passed through as the file-type filter. AddFileDisplayerExecuted
            // replaces a null or empty value with a default.
            AddFileDisplayer = new DelegateCommand<string>(w => { AddFileDisplayerExecuted(w); });

            AddResource = new DelegateCommand<Button>(b => { AddResourceExecuted(); });

            AddTextRead = new DelegateCommand<Button>(b => { AddTextReadExecuted(); });
            AddExtendedRead = new DelegateCommand<Button>(b => { AddExtendedReadExecuted(); });
            AddCelebrityCard = new DelegateCommand<Button>(b => { AddCelebrityCardExecuted(); });
            // These two are bound as method groups, so the Window reaches the handler.
            // ReferenceMaterialExecuted ignores it, while GotoBookStoreExecuted forwards it to the
            // factory.
            ReferenceMaterial = new DelegateCommand<Window>(this.ReferenceMaterialExecuted);
            GotoBookStore = new DelegateCommand<Window>(GotoBookStoreExecuted);

            AddSubjectTool = new DelegateCommand<Button>(b => { AddSubjectToolExecuted(); });

            ShapeButtonClick = new DelegateCommand<object>(ShapeButtonClickExcuted);

            AddTable = new DelegateCommand<UserControl>(w => { AddTableExecuted(); });

            // The table picker passes a list holding the row count at index 0 and the column count
            // at index 1, which is the layout SetTableViewModel reads.
            TableMouseDown = new DelegateCommand<List<int>>(TableMouseDownExecuted);

            TableAddButton = new DelegateCommand<List<int>>(TableAddButtonExecuted);

            ShapeMouseDown = new DelegateCommand<string>(ShapeMouseDownExecuted);

            ShapeMouseUp = new DelegateCommand<string>(ShapeMouseUpExecuted);

            ShapeMouseMove = new DelegateCommand<string>(ShapeMouseMoveExecuted);

            // This command opens the passed popup, while the template commands below close theirs
            // before inserting.
            ShowTestQuestionBox = new DelegateCommand<Popup>((p) => { ShowTestQuestionBoxExecuted(p); });

            AddTestQuestion = new DelegateCommand<Button>((btn) => { AddTestQuestionExecuted(btn); });

            #region 学科工具

            AddMathAssistantTool = new DelegateCommand<Button>(MathAssistantTool);

            InsertEquation = new DelegateCommand<Popup>(InsertEquationExecuted);

            InsertAssistantToolPhy = new DelegateCommand<Popup>(this.InsertAssistantToolPhyExecuted);

            InsertAssistantToolChe = new DelegateCommand<Popup>(this.InsertAssistantToolCheExecuted);

            #endregion


            // Each template command closes the popup that was passed to it and then creates its
            // element on the current page.
            AddGalleryCommand = new DelegateCommand<Popup>((p) => { this.AddGalleryCommandExecute(p); });
            AddTimeAxisCommand = new DelegateCommand<Popup>((p) => { this.AddTimeAxisCommandExecute(p); });
            AddDialCommand = new DelegateCommand<Popup>((p) => { this.AddDialCommandExecute(p); });
            AddFlopCommand = new DelegateCommand<Popup>((p) => { this.AddFlopCommandExecute(p); });
            AddKnowledgeTreeCommand = new DelegateCommand<Popup>((p) => { this.AddKnowledgeTreeCommandExecute(p); });
            AddClassificationCommand = new DelegateCommand<Popup>((p) =>
            {
                this.AddClassificationCommandExecute(p);
            });

            AddClozeTestCommand = new DelegateCommand<Popup>((p) =>
            {
                this.AddClozeTestCommandExecute(p);
            });
            AddObjectiveFillTestCommand = new DelegateCommand<Popup>((p) =>
            {
                this.AddObjectiveFillTestExecute(p);
            });
            AddFillTestCommand = new DelegateCommand<Popup>((p) =>
            {
                this.AddFillTestExecute(p);
            });
            HaiCiToolCommand = new DelegateCommand<Popup>((p) =>
            {
                HaiCiToolExecute(p);
            });
            InsertAtomStructCommand= new DelegateCommand<Popup>((p) =>
            {
                this.InsertAtomStructExecute(p);
            });

            // GoRefBookCommand has a public setter, so a view may replace the handler wired here.
            this.GoRefBookCommand = new DelegateCommand<object>(this.GoRefBookCommandExcuted);
        }

        /// <summary>
        /// Closes the popup before delegating to the shared subject helper. The popup argument must
        /// not be null.
        /// </summary>
        private void InsertAtomStructExecute(Popup p)
        {
            p.IsOpen = false;
            CoursewareEditorApp.subject.InsertAtomicStructureExecuted(Course);
        }      

        /// <summary>
        /// 表格添加按钮命令
        /// </summary>
        /// <param name="obj"></param>
        private void TableAddButtonExecuted(List<int> obj)
        {
            // The incoming list is ignored. ShowDialog returns a nullable bool, and a null or
            // false result, such as a cancelled dialog, inserts nothing.
            TableSetWindow tableSet = new TableSetWindow();
            var window = tableSet.ShowDialog();
            if (window != null && (bool)window)
            {
                // A new [rows, columns] list is built from the dialog's values, in the same order
                // the grid picker uses.
                obj = new List<int>();

                obj.Add(tableSet.Rows);

                obj.Add(tableSet.Columns);
                this.SetTableViewModel(obj);
            }
        }

        /// <summary>
        /// 鼠标按下命令
        /// </summary>
        /// <param name="obj"></param>
        private void TableMouseDownExecuted(List<int> obj)
        {
            // 插入表格集合框
            this.SetTableViewModel(obj);
            // The picker popup opened by AddTableExecuted is closed only after the table has been
            // created.
            this.PopupOfTable = false;
        }

        /// <summary>
        /// Builds a table control sized for a 1024×768 design page and places it on the current
        /// page's canvas. It requires obj to hold at least two entries and Course.CurrentPage to be
        /// non-null.
        /// </summary>
        private void SetTableViewModel(List<int> obj)
        {
            DesignerItemType type = DesignerItemType.Table;
            TableDataModel tableDataModel = new TableDataModel();
            tableDataModel.FontModelValue = new FontModel();
            var arra = new ArrangementModel();
            double pageW = 1024; //设计模板页面宽
            double pageH = 768; //设计模板页面高
            tableDataModel.Rows = obj[0];
            tableDataModel.Columns = obj[1];
            TeacherAssistant.CoursewareEditor.Core.DesignerCanvas desingerCanvas = this.Course.CurrentPage.DesingerCanvas;

            // Height is 40 px per row plus 4, capped at the page height. For example, 5 rows give
            // 204, while 20 rows give 804, which is capped to 768.
            tableDataModel.totalHeight = Math.Floor(Math.Min(40 * tableDataModel.Rows + 4, pageH * 1));
            // Width splits 90% of the page evenly across the columns, floors each column to whole
            // pixels, multiplies back and adds 4. For 3 columns: 921.6 / 3 = 307.2, floored to
            // 307, times 3 is 921, plus 4 gives 925.
            tableDataModel.totalWidth = Math.Floor(pageW * 0.9 / tableDataModel.Columns) * tableDataModel.Columns + 4;
            var tableControl = new BasicElements.Table.View.TableControl(tableDataModel);
            if (tableControl != null)
            {
                var ctrl = Cache.PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Table, Course) 
                    as PropertyGrid.View.Table.TablePropertyControl;
                // The canvas item type is set to Table and the control is sized and given its
                // canvas, all before CreateDesignerItem wraps it.
                desingerCanvas.designerItemType = type;
                tableControl.Width = tableDataModel.totalWidth;
                tableControl.Height = tableDataModel.totalHeight;
                tableControl.DesingerCanvas = desingerCanvas;
                DesignerItem designerItem = desingerCanvas.CreateDesignerItem(tableControl);
                tableControl.IsDgSizeChange = false;
                // The data model receives the arrangement model that the new designer item
                // reports, so the table's stored layout matches its container.
                arra = designerItem.ItemArrangementModel;
                tableDataModel.ArrangementModelValue = arra;
                tableControl.DesignerItem = designerItem;
                // Tables cannot be rotated.
                designerItem.AllowedRotate = false;
            }
        }

        /// <summary>
        /// 添加文本
        /// </summary>
        private void AddTextEditorExecuted()
        {
            // Passes null as the second argument. Other call sites pass the clicked Button or the
            // owning Window there.
            BasicElementsFactory.ElementFactory<BasicElementsFactory.TextEditor>.CreateElementControlByT(Course, null);
        }

        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="type"></param>
        private void AddFileDisplayerExecuted(string type)
        {
            // The operator action is logged before the file control is created.
            CommMethod.AddOperatorLog("CRWJ-BC001");
            // A null or empty type becomes "AllType". For example, "" becomes "AllType", while any
            // other string is used unchanged.
            string fileType = string.IsNullOrEmpty(type) ? "AllType" : type;
            BasicElementsFactory.FileBase.InitFileControl(Course, true, "", fileType);
        }

        /// <summary>
        /// 添加表格
        /// </summary>
        private void AddTableExecuted()
        {
            // This only opens the table picker. The insertion itself happens later in
            // TableMouseDownExecuted or TableAddButtonExecuted.
            this.PopupOfTable = true;
            CommMethod.AddOperatorLog("CRBG-BC001");
        }

        /// <summary>
        /// 图形按钮点击命令
        /// </summary>
        private void ShapeButtonClickExcuted(object e)
        {
            // This only opens the shape popup. Shapes are inserted by the ShapeMouseUp and
            // ShapeMouseMove commands.
            this.PopupOfShape = true;
            CommMethod.AddOperatorLog("CRXZ-BC001");
        }

        /// <summary>
        /// 图形鼠标按下命令
        /// </summary>
        /// <param name="para"></param>
        private void ShapeMouseDownExecuted(string para)
        {
            // Records that a shape button was pressed and which one it was. A release on that same
            // button creates the shape by click, and a move with the button held starts a drag.
            this.IsShapeMouseDown = true;
            this.ShapeName = para;
        }

        /// <summary>
        /// 图形鼠标弹起命令
        /// </summary>
        /// <param name="para"></param>
        private void ShapeMouseUpExecuted(string para)
        {
            // Only a press followed by a release on the same shape counts. A release over another
            // shape, or one after a drag has already cleared ShapeName, does nothing.
            if (this.IsShapeMouseDown && this.ShapeName == para)
            {
                this.IsShapeMouseDown = false;
                this.ShapeName = string.Empty;
                this.PopupOfShape = false;
                // A fresh ShapeManager is created for each insertion. It receives the page canvas,
                // and its PostShapeItem callback is routed to GetShapeItem.
                ShapeManager shapeManager = new ShapeManager(this.Course);
                shapeManager.CreateShapeByMouseMove(para, Course.CurrentPage.DesingerCanvas);
                shapeManager.PostShapeItem = GetShapeItem;
            }
        }

        /// <summary>
        /// Callback target for ShapeManager. It forwards the created item together with the current
        /// page's canvas.
        /// </summary>
        public void GetShapeItem(DesignerItem item)
        {
            this.SetShapeDataContext(Course.CurrentPage.DesingerCanvas, item);
        }


        /// <summary>
        /// 图形鼠标移动命令
        /// </summary>
        /// <param name="para"></param>
        private void ShapeMouseMoveExecuted(string para)
        {
            // A drag starts only while the left button is still held over the pressed shape. The
            // press state is cleared first, so the later mouse-up fails its ShapeName check and
            // does not also create a shape by click.
            if (Mouse.LeftButton == MouseButtonState.Pressed && this.ShapeName == para)
            {
                this.IsShapeMouseDown = false;
                this.ShapeName = string.Empty;
                this.PopupOfShape = false;

                ShapeManager shapeManager = new ShapeManager(this.Course);

                // The canvas calls the manager's CreateShape when the dragged shape is dropped,
                // and the result comes back through GetShapeItem.
                Course.CurrentPage.DesingerCanvas.DrawShapeMethod = shapeManager.CreateShape;
                shapeManager.PostShapeItem = GetShapeItem;
                // WPF's DoDragDrop blocks until the drop or cancel. The canvas is therefore made
                // hit-test visible only for the duration of the drag, and ClearHitTestVisible runs
                // once the drag ends. The drag data is the shape name string, offered with the
                // Copy effect.
                Course.CurrentPage.DesingerCanvas.SetHitTestVisible();
                DragDrop.DoDragDrop(new Control(), para, DragDropEffects.Copy);
                Course.CurrentPage.DesingerCanvas.ClearHitTestVisible();
            }
        }
        /// <summary>
        /// 设置图形dataContext
        /// </summary>
        /// <param name="desCanvas"></param>
        /// <param name="item"></param>
        private void SetShapeDataContext(Core.DesignerCanvas desCanvas, Core.DesignerItem item)
        {
            // A null item is ignored. For Line and Shape items, this looks up the cached property
            // control for that type and finds the style template control in its first tab. Other
            // item types do nothing.
            if (item != null)
            {
                var arrModel = new ArrangementModel();
                switch (desCanvas.designerItemType)
                {
                    case Core.Model.DesignerItemType.Line:
                        var ctrl = Cache.PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Line, Course) as PropertyGrid.View.Shape.LinePropertyControl;
                        var tabCtrl = ctrl.Content as TabControl;
                        var tempCtrl = (tabCtrl.Items[0] as TabItem).FindName("templeteControl") as
                            CoursewareEditor.PropertyGrid.View.BasicControlProperty.StyleTemplateControl;
                        break;
                    case Core.Model.DesignerItemType.Shape:
                        var pCtrl = Cache.PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Shape, Course) as PropertyGrid.View.Shape.ShapePropertyControl;
                        var tabPCtrl = pCtrl.Content as TabControl;
                        var tempPCtrl = (tabPCtrl.Items[0] as TabItem).FindName("templeteControl") as
                        CoursewareEditor.PropertyGrid.View.BasicControlProperty.StyleTemplateControl;
                        break;
                    default:
                        break;
                }
            }
        }

        #region PropertyChanged

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool PopupOfTable
        {
            get { return popupOfTable; }
            set
            {
                popupOfTable = value;
                Notify("PopupOfTable");
            }
        }

        public bool PopupOfShape
        {
            get { return popupOfShape; }
            set
            {
                popupOfShape = value;
                Notify("PopupOfShape");
            }
        }
        /// <summary>
        /// These backing fields are public. Writing them directly bypasses Notify, so bound popups
        /// would not update.
        /// </summary>
        public bool popupOfShape;
        public bool popupOfTable;

        #endregion
        /// <summary>
        /// Opens the test question popup. The popup argument must not be null.
        /// </summary>
        private void ShowTestQuestionBoxExecuted(Popup p)
        {
            p.IsOpen = true;
        }

        private void AddTestQuestionExecuted(Button btn)
        {
            // The button's content must be a StackPanel whose second child is a TextBlock. Its
            // label text selects the log code.
            StackPanel sp = (btn.Content as StackPanel);
            TextBlock tb = sp.Children[1] as TextBlock;

            #region 行为日志

            // A label that matches none of the four cases logs nothing, but the question is still
            // created below.
            switch (tb.Text)
            {
                case "单选题":
                    CommMethod.AddOperatorLog("CJST-BC001");
                    break;
                case "多选题":
                    CommMethod.AddOperatorLog("CJST-BC002");
                    break;
                case "判断题":
                    CommMethod.AddOperatorLog("CJST-BC003");
                    break;
                case "连线题":
                    CommMethod.AddOperatorLog("CJST-BC004");
                    break;
                default:
                    break;
            }

            #endregion


            // The clicked button is handed to the factory rather than null, unlike the other
            // insert commands in this class.
            BasicElementsFactory.ElementFactory<BasicElementsFactory.TestQuestion>.CreateElementControlByT(Course, btn);
        }

        /// <summary>
        /// Each template insert method below closes its popup first and then lets the factory build
        /// the element for Course.
        /// </summary>
        private void AddGalleryCommandExecute(Popup popup)
        {
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.Gallery>.CreateElementControlByT(Course, null);
        }

        private void AddTimeAxisCommandExecute(Popup popup)
        {
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.TimeAxis>.CreateElementControlByT(Course, null);
        }

        private void AddKnowledgeTreeCommandExecute(Popup popup)
        {
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.KnowledgeTree>.CreateElementControlByT(Course, null);
        }

        private void AddDialCommandExecute(Popup popup)
        {
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.Dial>.CreateElementControlByT(Course, null);
        }

        private void AddFlopCommandExecute(Popup popup)
        {
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.Flop>.CreateElementControlByT(Course, null);
        }

        private void AddClassificationCommandExecute(Popup popup)
        {
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.Classification>.CreateElementControlByT(Course, null);
        }

        private void AddClozeTestCommandExecute(Popup popup)
        {
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.Cloze>.CreateElementControlByT(Course, null);
        }

        private void AddObjectiveFillTestExecute(Popup popup)
        {
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.ObjectiveFill>.CreateElementControlByT(Course, null);
        }
        private void AddFillTestExecute(Popup popup)
        {
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.Fill>.CreateElementControlByT(Course, null);
        }
        /// <summary>
        /// This getter builds a new command on every read, unlike the commands assigned once in the
        /// constructor.
        /// </summary>
        public DelegateCommand<Popup> AddSortQuestionCommand
        {
            get
            {
                return new DelegateCommand<Popup>((p) =>
                {
                    p.IsOpen = false;
                    BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.SortQuestion>.CreateElementControlByT(Course, null);
                });
            }
        }

        /// <summary>
        /// Like AddSortQuestionCommand, this returns a new command on each read, which closes the
        /// popup and inserts a MakeSentence template.
        /// </summary>
        public DelegateCommand<Popup> AddMakeSentenceCommand
        {
            get
            {
                return new DelegateCommand<Popup>((p) =>
                {
                    p.IsOpen = false;
                    BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.TeachingTemplate.MakeSentence>.CreateElementControlByT(Course, null);
                });
            }
        }

        #region 添加资源

        /// <summary>
        /// Logs the resource action and then asks the factory to create the resource element.
        /// </summary>
        private void AddResourceExecuted()
        {
            #region 行为日志

            CommMethod.AddOperatorLog("DYZY-PC001");

            #endregion

            BasicElementsFactory.ElementFactory<BasicElementsFactory.Resource>.CreateElementControlByT(Course, null);
        }

        /// <summary>
        /// The three reading and card tools below each ask the factory for their element type,
        /// passing no button.
        /// </summary>
        private void AddTextReadExecuted()
        {
            BasicElementsFactory.ElementFactory<BasicElementsFactory.ToolTextRead>.CreateElementControlByT(Course, null);
        }

        private void AddExtendedReadExecuted()
        {
            BasicElementsFactory.ElementFactory<BasicElementsFactory.ToolExtendedRead>.CreateElementControlByT(Course, null);
        }

        private void AddCelebrityCardExecuted()
        {
            BasicElementsFactory.ElementFactory<BasicElementsFactory.ToolCelebrityCard>.CreateElementControlByT(Course, null);
        }

        /// <summary>
        /// Creates the general subject-tool element through the factory.
        /// </summary>
        private void AddSubjectToolExecuted()
        {
            BasicElementsFactory.ElementFactory<BasicElementsFactory.ToolSubject>.CreateElementControlByT(Course, null);
        }
        #endregion

        #region 参考资料书城
        /// <summary>
        /// Backs BookStorePopupIsOpen. The book-store handlers reset it to false after they act.
        /// </summary>
        private bool _bookStorePopupIsOpen;

        public bool BookStorePopupIsOpen
        {
            get { return this._bookStorePopupIsOpen; }
            set
            {
                this._bookStorePopupIsOpen = value;
                this.Notify("BookStorePopupIsOpen");
            }
        }

        /// <summary>
        /// Starts as an empty collection. Replacing the whole collection raises PropertyChanged,
        /// while adding to it relies on ObservableCollection's own change events.
        /// </summary>
        private ObservableCollection<BookReader.BookCenter.Model.BookShelf> _downloadBooks = new ObservableCollection<BookReader.BookCenter.Model.BookShelf>();
        public ObservableCollection<BookReader.BookCenter.Model.BookShelf> DownloadBooks
        {
            get { return this._downloadBooks; }
            set
            {
                this._downloadBooks = value;
                this.Notify("DownloadBooks");
            }
        }
        public DelegateCommand<object> GoRefBookCommand { get; set; }
        /// <summary>
        /// Opens the chosen book only when the argument is a BookShelf. For null or any other type,
        /// the popup is still closed.
        /// </summary>
        private void GoRefBookCommandExcuted(object obj)
        {
            if (obj != null && obj is BookReader.BookCenter.Model.BookShelf)
            {
                var book = obj as BookReader.BookCenter.Model.BookShelf;
                var bookId = book.EbookId;

                BasicElementsFactory.ReferenceMaterials.OpenBookRefForEditor(Course,
                    CoursewareEditorApp.Editor, book);
            }
            BookStorePopupIsOpen = false;
        }

        #region 参考资料
        /// <summary>
        /// Logs through the message queue and then opens reference material for Course's book and
        /// chapter as the current user. The Window parameter is ignored. The editor's paste handler
        /// and SetAddSomePageDo are passed along as callbacks.
        /// </summary>
        private void ReferenceMaterialExecuted(Window obj)
        {
            MessageQueueManage.MessageQueue("YYJC-PC001");
            BasicElementsFactory.ReferenceMaterials.OpenBookRefByBookId(Course.Bookid, Course.ChapterId, 
                CoursewareEditorApp.ShowUser.UserID, 
                CoursewareEditorApp.ShowUser.UserName, 
                CoursewareEditorApp.ShowUser.Platform.LoginPlatformID, 
                CoursewareEditorApp.Editor.VM.PasteButtonClickExecuted,
                this.SetAddSomePageDo,
                Course.RootPath,
                AppDomain.CurrentDomain.BaseDirectory, CoursewareEditorApp.Editor,
                false, null, null, false);
        }

        /// <summary>
        /// 设置连续添加一段页面 点击事件
        /// </summary>
        private void SetAddSomePageDo(Dictionary<String, Thread> dic1, Dictionary<String, bool> dic2, string gid, bool w, bool h, bool wh, double sx, double sy, double sc,
            string userid, string bookid,
            string UrlHead,
            string pageStartEnd, PdfMaterialControl pdfMaterial, string baseDir)
        {
            // Nothing is added when the courseware has no current page.
            if (course.CurrentPage != null)
            {
                Core.DesignerCanvas desingerCanvas = course.CurrentPage.DesingerCanvas;
                desingerCanvas.designerItemType = Core.Model.DesignerItemType.Pdf;

                // The PDF control's DataContext must be a PdfMaterialViewModel. Its download
                // dictionaries, offsets, scale and request details are copied in before
                // SetNotifyAction runs.
                PdfMaterialViewModel vm = pdfMaterial.DataContext as PdfMaterialViewModel;
                vm.DownloadPageImagesThreadDic = dic1;
                vm.DownloadPageImagesThreadFlagDic = dic2;
                vm.Gid = gid;
                // For example, a gid of "abc" gives RootPath\Resources\ReferenceMaterials\abc.
                vm.basePath = System.IO.Path.Combine(course.RootPath, "Resources", "ReferenceMaterials", gid);
                vm.IsWidthAuto = w;
                vm.IsHeightAuto = h;
                vm.IsWidthHeightAuto = wh;
                vm.X = sx;
                vm.Y = sy;
                vm.ScalnXY = sc;

                vm.userid = userid;
                vm.bookid = bookid;
                vm.UrlHead = UrlHead;
                vm.pageStartEnd = pageStartEnd;
                pdfMaterial.SetNotifyAction();

                // An item of 1004×748 placed at (10, 10) leaves a 10 px margin on each side of the
                // 1024×768 page: 10 + 1004 + 10 = 1024 and 10 + 748 + 10 = 768.
                DesignerItem designerItem = desingerCanvas.CreateDesignerItem(pdfMaterial);
                designerItem.Width = 1004;
                designerItem.Height = 748;
                designerItem.SetValue(Canvas.TopProperty, 10.0);
                designerItem.SetValue(Canvas.LeftProperty, 10.0);
                designerItem.ChildTypeExtend = DesignerItemType.Pdf;
                designerItem.AllowedRotate = false;
                BasicElements.FileControls.FileControlFactory.SetFileParent(pdfMaterial, designerItem, DesignerItemType.Pdf);

                // The handler is removed before it is added, so a control passed through here more
                // than once still has the full-screen handler attached only once.
                pdfMaterial.FullScreenBtnClick -= new EventHandler<EventArgs>(BasicElementsFactory.FileBase.pdfCtrl_FullScreenBtnClick);
                pdfMaterial.FullScreenBtnClick += new EventHandler<EventArgs>(BasicElementsFactory.FileBase.pdfCtrl_FullScreenBtnClick);
            }
        } 
        #endregion

        #region 资源商店
        /// <summary>
        /// Passes the owning window to the reference-materials factory and then closes the
        /// book-store popup.
        /// </summary>
        private void GotoBookStoreExecuted(Window obj)
        {
            BasicElementsFactory.ElementFactory<BasicElementsFactory.ReferenceMaterials>.CreateElementControlByT(Course, obj);
            BookStorePopupIsOpen = false;
        }
        private bool CheckpowerAndShow(CommonUtils.ProductEnum mEnum, PageManager.Courseware courseware)
        {
            try
            {
                string ProductEnum = ((int)mEnum).ToString(System.Globalization.CultureInfo.InvariantCulture);

                string message = "";
                bool CheckResult = CommMethod.CheckPower(CoursewareEditorApp.ShowUser,
                    ProductEnum, CoursewareEditorApp.SystemTime, courseware.Gridid, courseware.VersionType, ref message);
                if (!CheckResult)
                {
                    return true;
                }
                return false;

            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
                return false;
            }
        }
        #endregion

        #endregion

        #region 学科工具

        /// <summary>
        /// Name of the shape button currently pressed. An empty string means no press is pending.
        /// </summary>
        private string ShapeName = string.Empty;

        private void MathAssistantTool(Button obj)
        {
        }

        /// <summary>
        /// Closes the popup before inserting an equation through the shared subject helper.
        /// </summary>
        private void InsertEquationExecuted(Popup popup)
        {
            popup.IsOpen = false;

            CoursewareEditorApp.subject.InsertEquationExecuted(this.Course);
        }

        /// <summary>
        /// 加载物理助手工具
        /// </summary>
        /// <param name="popup"></param>
        private void InsertAssistantToolPhyExecuted(Popup popup)
        {
            // The popup is closed even when there is no courseware or current page, in which case
            // nothing is loaded.
            popup.IsOpen = false;
            if (this.Course != null && this.Course.CurrentPage != null)
            {
                var desingerCanvas = Course.CurrentPage.DesingerCanvas;
                // The canvas type is set and the cached physics control is fetched. Then the
                // current items and selection are cleared before LoadVM binds the control to
                // Course.
                desingerCanvas.designerItemType = DesignerItemType.PhysicsSubjectTool;
                var ctrl = Cache.PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.PhysicsSubjectTool, Course)
                                as CoursewareEditor.SubjectTools.Physics.PhysicsSubjectToolControl;
                desingerCanvas.CurrentItemList = null;
                desingerCanvas.SelectionService.ClearSelection();
                ctrl.LoadVM(Course);
            }
        }

        /// <summary>
        /// Follows the same steps as the physics tool, but sets the chemistry item type and uses
        /// the cached chemistry control.
        /// </summary>
        private void InsertAssistantToolCheExecuted(Popup popup)
        {
            popup.IsOpen = false;
            if (this.Course != null && this.Course.CurrentPage != null)
            {
                var desingerCanvas = Course.CurrentPage.DesingerCanvas;
                desingerCanvas.designerItemType = DesignerItemType.ChemistrySubjectTool;
                var ctrl = Cache.PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.ChemistrySubjectTool, Course)
                                as CoursewareEditor.SubjectTools.Chemistry.ChemistrySubjectToolControl;
                desingerCanvas.CurrentItemList = null;
                desingerCanvas.SelectionService.ClearSelection();
                ctrl.LoadVM(Course);
            }
        }

        /// <summary>
        /// Backing fields for the subject flags. SetSubject writes every flag except _IsCh, and it
        /// writes them through their properties so PropertyChanged is raised.
        /// </summary>
        private bool _IsCh;
        private bool _IsEn;
        private bool _IsMath;
        private bool _IsPhy;
        private bool _IsChe;
        private bool _HasAssistantTool;

        /// <summary>
        /// 语文
        /// </summary>
        public bool IsCh
        {
            get { return this._IsCh; }
            set
            {
                this._IsCh = value;
                this.Notify("IsCh");
            }
        }

        /// <summary>
        /// 英语
        /// </summary>
        public bool IsEn
        {
            get { return this._IsEn; }
            set
            {
                this._IsEn = value;
                this.Notify("IsEn");
            }
        }

        /// <summary>
        /// 数学
        /// </summary>
        public bool IsMath
        {
            get { return this._IsMath; }
            set
            {
                this._IsMath = value;
                this.Notify("IsMath");
            }
        }

        /// <summary>
        /// 物理
        /// </summary>
        public bool IsPhy
        {
            get { return this._IsPhy; }
            set
            {
                this._IsPhy = value;
                this.Notify("IsPhy");
            }
        }

        /// <summary>
        /// 化学
        /// </summary>
        public bool IsChe
        {
            get { return this._IsChe; }
            set
            {
                this._IsChe = value;
                this.Notify("IsChe");
            }
        }

        /// <summary>
        /// 是否有学科工具
        /// </summary>
        public bool HasAssistantTool
        {
            get { return this._HasAssistantTool; }
            set
            {
                this._HasAssistantTool = value;
                this.Notify("HasAssistantTool");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        private void Notify(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// 海词工具
        /// </summary>
        /// <param name="popup"></param>
        private void HaiCiToolExecute(Popup popup)
        {
            // Closes the popup and then inserts a HaiciTranslater element into Course.
            popup.IsOpen = false;
            BasicElementsFactory.ElementFactory<Comm.BasicElementsFactory.HaiciTranslater>.CreateElementControlByT(Course, null);
        }
        #endregion
    }
}
