/*
 * Builds the style-template picker shown in a property-grid pop-up and turns each pick into an
 * edit that can be undone. InitGridData and the public Init*AnimationTemplate methods clear the
 * named gridContainer and add one UniformGrid per page, each in its own auto-width column. They
 * then size the PageBar to that page count and allow flipping only when there is more than one
 * page. Style and layout buttons report clicks to rbtn_Click or rbtnPage_Click, which record the
 * current state of Data or the current page as an undo entry on Course.UndoRedo and then pass the
 * pick to the SelectPageStyle delegate. SetDataProperty is the callback those undo entries keep,
 * and it writes a StylesItemModel back onto a shape, line, text or plate model. Callers must set
 * Course, Data, TemplateType and the delegates before the user clicks, because the click handlers
 * read them at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Media;
using System.Windows.Media.Effects;

using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;

using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;


using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Enter;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Stress;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Quit;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Page;

using System.Windows.Markup;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.Model.Interface;
using TeacherAssistant.CoursewareEditor.Model.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.Model.Line;
using TeacherAssistant.CoursewareEditor.Model.RichEditorBox;
using TeacherAssistant.CoursewareEditor.Model.PlateControls;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;
using TeacherAssistant.CoursewareEditor.Model.Shape;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty
{
    /// <summary>
    /// One instance serves a single designer item kind, fixed by the constructor, which decides
    /// both which templates InitGridData builds and whether previews draw as lines or as text. The
    /// StylesItemVM property doubles as a scratch slot while buttons are built, so after building
    /// it refers to the last item created until a click replaces it.
    /// </summary>
    public class StyleTemplateViewModel : ObservableObject
    {
        #region 字段

        /// <summary>
        /// Invoked with two shapes of argument: ChangeDataContext passes the chosen StylesItemModel
        /// as both sender and payload, while rbtnPage_Click passes the layout Image together with
        /// the click's RoutedEventArgs, so a handler must check the sender's type.
        /// </summary>
        public delegate void SelectPageStyleDelegete(object sender, Object e);
        public SelectPageStyleDelegete SelectPageStyle;    //页布局模板传递的事件
        /// <summary>
        /// Built once per view model only so page-transition buttons can borrow the Style of the
        /// RadioButton held in its Content; it is never added to the visual tree.
        /// </summary>
        AnimationStyleTemplateControl ASTC = new AnimationStyleTemplateControl();

        public delegate void ChangePageTemplateDelegate(CoursePage coursePage);
        /// <summary>
        /// Forwarded through the private ChangePageTemplate wrapper, which ChangePageTemplate undo
        /// entries keep as their callback, so whatever delegate is assigned here at undo or redo
        /// time is the one that runs.
        /// </summary>
        public ChangePageTemplateDelegate ChangePageTemplateMethod;    //页布局模板传递的事件

        /// <summary>
        /// Set once in the constructor; InitGridData switches on it, and the two item-control
        /// builders test it against DesignerItemType.line to pick the line or text preview border.
        /// </summary>
        DesignerItemType _itemType;


        /// <summary>
        /// Backing field for StylesItemVM; it stays null until the getter first runs or a builder
        /// assigns a fresh view model.
        /// </summary>
        StylesItemViewModel _stylesItemVM;
        /// <summary>
        /// Creates an empty StylesItemViewModel on first read, so reads never return null even
        /// before any template was built or clicked.
        /// </summary>
        public StylesItemViewModel StylesItemVM
        {
            get 
            {
                if (_stylesItemVM == null)
                {
                    _stylesItemVM = new StylesItemViewModel();
                }
                return _stylesItemVM; 
            }
            set 
            { 
                _stylesItemVM = value;
                // Raises change notification on every assignment, including the one per button
                // made by CreateStylesItemControl and CreateSharpBorderStylesItemControl while a
                // page is built.
                Notify("StylesItemVM");
            }
        }

        #endregion

        #region 公共属性

        public DelegateCommand<Object> GridLoadedCommand
        {
            get;
            set;
        }

        #endregion

        #region 构造器

        /// <summary>
        /// Stores the designer item kind for the lifetime of this view model; nothing else is
        /// initialised here, so Course, Data, TemplateType and the delegates are all null or
        /// default until the caller assigns them.
        /// </summary>
        public StyleTemplateViewModel(DesignerItemType itemType)
        {
            _itemType = itemType;
        }

        #endregion

        #region 数据属性

        /// <summary>
        /// Supplies the undo stack and the current page; while it is null, CreateUndoRedoModel
        /// records nothing.
        /// </summary>
        public Courseware Course;
        /// <summary>
        /// Chooses which branch PushUndoRedoMedhod uses to snapshot Data, and is copied into each
        /// undo entry as its DataType so SetDataProperty later replays with the same branch.
        /// </summary>
        public PropertyGridTemplateType TemplateType;
        /// <summary>
        /// The edited element; PushUndoRedoMedhod and SetDataProperty cast it with as, so a value
        /// that doesn't match TemplateType makes both quietly do nothing for that branch.
        /// </summary>
        public ITempleteInPropertyGrid Data;
        public delegate void SetTemplateSelectDelegate(int numberInOnePage, int index);
        public SetTemplateSelectDelegate SetTemplateSelect;
        public delegate void SetSelectIndexDelegate(ITempleteInPropertyGrid model);
        /// <summary>
        /// Called at the end of SetDataProperty with the data just changed, so the picker can mark
        /// the matching template as selected after an apply, undo or redo.
        /// </summary>
        public SetSelectIndexDelegate SetSelectIndex;
        #endregion


        #region 加载二级框内的各种样式模型

        #region 各类型的主入口

        /// <summary>
        /// Entry point for the static style sets; para must be a StyleTemplateControl or the cast
        /// throws. Template pages are built only when its pageBar is found, but the flip state is
        /// recomputed from the grid's child count in every case.
        /// </summary>
        public void InitGridData(Object para)
        {
            // A direct cast rather than as, so a null para gives null and skips everything, while
            // an object of another type throws InvalidCastException.
            StyleTemplateControl stc = (StyleTemplateControl)para;
            if (stc != null)
            {
                Grid grid = (Grid)stc.FindName("gridContainer");
                PageBar pagebar = (PageBar)stc.FindName("pageBar");

                // When no page bar is found the switch is skipped, the grid keeps its old
                // children, and only the flip state below is refreshed.
                if (pagebar != null)
                {
                    switch (_itemType)
                    {
                        // For plate controls and the text-box kinds the grid is not cleared, so
                        // whatever pages were built earlier stay visible and decide the flip
                        // state.
                        case DesignerItemType.plateControl:
                            break;
                        case DesignerItemType.page:
                            // Clearing removes the old pages but not the grid's ColumnDefinitions;
                            // the builders append one new column per page and place each page in
                            // the last column.
                            grid.Children.Clear();
                            InitPageLayoutStyleTemplate(grid, pagebar);
                            break;
                        case DesignerItemType.textBox:
                        case DesignerItemType.standardTextBox:
                        case DesignerItemType.textHelpBox:
                        case DesignerItemType.accHelpBox:
                        case DesignerItemType.zwpAccHelpBox:
                            break;
                        // Fonts get three pages of six text previews each, built by
                        // InitTextFontStylesTemplate.
                        case DesignerItemType.font:
                            //字体
                            grid.Children.Clear();
                            InitTextFontStylesTemplate(grid, pagebar);
                            break;
                        // These kinds, along with the media, small tool, hidden plate, comment and
                        // page-animation cases, only clear the grid; with no children the check
                        // below turns flipping off, and the page bar is not rebuilt for them.
                        case DesignerItemType.image:
                            grid.Children.Clear();
                            break;
                        case DesignerItemType.media:
                            grid.Children.Clear();
                            break;
                        case DesignerItemType.smallTool:
                            grid.Children.Clear();
                            break;
                        case DesignerItemType.blackHiddenPlateControl:
                            grid.Children.Clear();
                            break;
                        // Lines and graphics share CreateSharpBorderStylesItemControl; because
                        // _itemType is line here, that builder shows each preview in its line
                        // border instead of its text border.
                        case DesignerItemType.line:
                            grid.Children.Clear();
                            InitLineStylesTemplate(grid, pagebar);
                            break;
                        case DesignerItemType.graphics:
                            grid.Children.Clear();
                            InitSharpStylesTemplate(grid, pagebar);
                            break;
                        case DesignerItemType.comment:
                            grid.Children.Clear();
                            break;
                        case DesignerItemType.pageAnimation:
                            grid.Children.Clear();
                            break;
                        default:
                            break;
                    }
                }
                // Each page is one child of the grid, so more than one child means there is
                // another page to flip to. For example, the page layout set adds two UniformGrids,
                // the count is 2, and flipping is enabled.
                if (grid.Children.Count > 1)
                {
                    stc.SetCanFlip(true);
                }
                else
                {
                    stc.SetCanFlip(false);
                }
            }
        }


        #endregion

        #region UI上面一些组件的新建

        /// <summary>
        /// Auto width lets each column take the 230 pixel width of its UniformGrid, so pages sit
        /// side by side and the pop-up shows one at a time.
        /// </summary>
        private ColumnDefinition AddColumn()
        {
            return new ColumnDefinition()
            {
                Width = GridLength.Auto
            };
        }

        /// <summary>
        /// UniformGrid fills its cells left to right, then top to bottom, so with 2 rows and 4
        /// columns the first four children form the top row and the next four the bottom row.
        /// </summary>
        private UniformGrid CreateUniformGrid(int iRows, int iColumns)
        {
            return new UniformGrid()
            {
                Width = 230,
                Rows = iRows,
                Columns = iColumns
            };
        }

        /// <summary>
        /// Removing the handler before adding it keeps at most one rbtn_Click subscription from
        /// this view model on the button, even if the same control were wired twice.
        /// </summary>
        private StylesItemControl CreateItemControl()
        {
            StylesItemControl rb = new StylesItemControl();
            RadioButton _radioButton = rb.FindName("radioButton") as RadioButton;
            _radioButton.Click -=new RoutedEventHandler(rbtn_Click);
            _radioButton.Click += new RoutedEventHandler(rbtn_Click);
            return rb;
        }
        /// <summary>
        /// The button's Tag must carry a StylesItemViewModel, otherwise the cast throws; the
        /// clicked item's view model replaces StylesItemVM and its model becomes the new style to
        /// apply.
        /// </summary>
        void rbtn_Click(object sender, RoutedEventArgs e)
        {
            RadioButton  _radioButton = (RadioButton)sender;
            this.StylesItemVM = (StylesItemViewModel)_radioButton.Tag;
            ChangeDataContext(this.StylesItemVM.StylesItemModel);
        }

        /// <summary>
        /// The undo entry is pushed first, while Data still holds the old look, and is pushed
        /// whether or not a SelectPageStyle handler is attached.
        /// </summary>
        private void ChangeDataContext(StylesItemModel modelDataContext)
        {
            PushUndoRedoMedhod(modelDataContext);
            if (SelectPageStyle != null)
            {
                // ModelStack.IsPushStack is cleared around the handler and then set to true
                // unconditionally, so a false value held before this call is not restored
                // afterwards.
                ModelStack.IsPushStack = false;
                SelectPageStyle(modelDataContext, modelDataContext);
                ModelStack.IsPushStack = true;
            }
        }



        /// <summary>
        /// Builds an old StylesItemModel that holds only the parts of Data the new model will
        /// change, then pairs the two in an undo entry. Types outside the four handled ones push
        /// nothing.
        /// </summary>
        private void PushUndoRedoMedhod(StylesItemModel modelDataContext)
        {
            switch (TemplateType)
            {
                case PropertyGridTemplateType.Shape:
                    //背景类型
                    {
                    // If Data is not a CommonShapeDataModel the snapshot is skipped and no undo
                    // entry is pushed for this click.
                    CommonShapeDataModel csd = Data as CommonShapeDataModel;
                    if (csd != null)
                    {
                        StylesItemModel model = new StylesItemModel();
                        model.ItemStylesFontModel = new FontModel();
                        if (csd.ShapeFill != null)
                        {
                            // The as casts keep only solid brushes; a gradient or image fill or
                            // stroke is recorded as null and will be replayed as null.
                            model.ItemStylesFontModel.TextBackgroundBrush = csd.ShapeFill as SolidColorBrush;
                        }
                        if (csd.ShapeStroke != null)
                        {
                            model.ItemStylesFontModel.TextBorderBrush = csd.ShapeStroke as SolidColorBrush;
                        }
                        if (csd.ShapeFont.FontForeground != null)
                        {
                            model.ItemStylesFontModel.FontForeground = csd.ShapeFont.FontForeground;
                        }
                        CreateUndoRedoModel(model, modelDataContext);
                    }
                    }
                    break;
                case PropertyGridTemplateType.Line:
                    //线条类型
                    {
                        // Only the stroke is captured for lines, matching SetDataProperty, which
                        // writes back nothing else for this type.
                        LineDataModel csd = Data as LineDataModel;
                        if (csd != null)
                        {
                            StylesItemModel model = new StylesItemModel();
                            model.ItemStylesFontModel = new FontModel();
                            if (csd.LineStroke != null)
                            {
                                model.ItemStylesFontModel.TextBorderBrush = csd.LineStroke as SolidColorBrush;
                            }
                            CreateUndoRedoModel(model, modelDataContext);
                        }
                    }
                    break;
                case PropertyGridTemplateType.TextEditor:
                    //文字类型
                    {
                        // Text snapshots follow the kind of change: if the new model carries a
                        // background or border brush, the current brushes are recorded, otherwise
                        // the current font family is recorded when the new model sets one.
                        RTBTextDataModel csd = Data as RTBTextDataModel;
                        if (csd != null)
                        {
                            StylesItemModel model = new StylesItemModel();
                            model.ItemStylesFontModel = new FontModel();
                            if (modelDataContext.ItemStylesFontModel.TextBackgroundBrush != null ||
                                modelDataContext.ItemStylesFontModel.TextBorderBrush != null)
                            {
                                if (csd.StylesItemModel.BorderBrush != null)
                                {
                                    model.ItemStylesFontModel.TextBorderBrush = csd.StylesItemModel.BorderBrush;
                                }
                                if (csd.StylesItemModel.BackgroundBrush != null)
                                {
                                    model.ItemStylesFontModel.TextBackgroundBrush = csd.StylesItemModel.BackgroundBrush;
                                }
                                // A text with neither brush would give an empty old model, and
                                // SetDataProperty would then match none of its branches. Using
                                // Transparent sends undo through the background branch. For
                                // example, if the old text had no border or background, undo sets
                                // BackgroundBrush to Transparent, BorderBrush to null and
                                // IsChangedFontFamily to false.
                                if (model.ItemStylesFontModel.TextBackgroundBrush == null &&
                                    model.ItemStylesFontModel.TextBorderBrush == null)
                                {
                                    model.ItemStylesFontModel.TextBackgroundBrush = Brushes.Transparent;
                                }
                            }
                            else if (modelDataContext.ItemStylesFontModel.FontFamily != null)
                            {
                                // Only a non-null current family is recorded; when the text has
                                // none, the old model stays empty and undoing leaves the family
                                // unchanged.
                                if (csd.TextFontModel.FontFamily != null)
                                {
                                    model.ItemStylesFontModel.FontFamily = csd.TextFontModel.FontFamily;
                                }
                            }
                            CreateUndoRedoModel(model, modelDataContext);
                        }
                    }
                    break;
                case PropertyGridTemplateType.PlatContext:
                    //板块
                    {
                        // Plates repeat the text rules but read the brushes and font from the
                        // PlateControlModel inside the view model.
                        PlateControlViewModel csd = Data as PlateControlViewModel;
                        if (csd != null)
                        {
                            PlateControlModel pcm = csd.PlateControlModel;
                            StylesItemModel model = new StylesItemModel();
                            model.ItemStylesFontModel = new FontModel();
                            if (modelDataContext.ItemStylesFontModel.TextBackgroundBrush != null ||
                                modelDataContext.ItemStylesFontModel.TextBorderBrush != null)
                            {
                                if (pcm.StylesItemModel.BorderBrush != null)
                                {
                                    model.ItemStylesFontModel.TextBorderBrush = pcm.StylesItemModel.BorderBrush;
                                }
                                if (pcm.StylesItemModel.BackgroundBrush != null)
                                {
                                    model.ItemStylesFontModel.TextBackgroundBrush = pcm.StylesItemModel.BackgroundBrush;
                                }
                                // Same Transparent substitute as for text, so an undo of a brush
                                // change on a plate with no brushes still resets both brushes.
                                if (model.ItemStylesFontModel.TextBackgroundBrush == null &&
                                    model.ItemStylesFontModel.TextBorderBrush == null)
                                {
                                    model.ItemStylesFontModel.TextBackgroundBrush = Brushes.Transparent;
                                }
                            }
                            else if (modelDataContext.ItemStylesFontModel.FontFamily != null)
                            {
                                if (pcm.TextFontModel.FontFamily != null)
                                {
                                    model.ItemStylesFontModel.FontFamily = pcm.TextFontModel.FontFamily;
                                }
                            }
                            CreateUndoRedoModel(model, modelDataContext);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The entry keeps this view model's current Data and TemplateType and a reference to
        /// SetDataProperty, so undo and redo call back into this instance with the old or new
        /// model.
        /// </summary>
        private void CreateUndoRedoModel(StylesItemModel oldModel, StylesItemModel newModel)
        {
            ChangePropertyGridTemplate model = new ChangePropertyGridTemplate();
            model.Data = this.Data;
            model.OldItemModel = oldModel;
            model.NewItemModel = newModel;
            model.SetDataProperty = SetDataProperty;
            model.DataType = TemplateType;
            // With no course there is no undo stack; the style is still applied by the caller
            // afterwards.
            if (Course != null)
            {
                Course.UndoRedo.PushActionUndoActionList(model);
            }
        }
        /// <summary>
        /// Writes a StylesItemModel onto data according to dataType; this is the replay path for
        /// undo and redo. A null model or font model returns before touching any state,
        /// SetSelectIndex included.
        /// </summary>
        public void SetDataProperty(ITempleteInPropertyGrid data, StylesItemModel stylesModel, PropertyGridTemplateType dataType)
        {
            if (stylesModel == null || stylesModel.ItemStylesFontModel == null)
            {
                return;
            }
            // Cleared so that the property setters run below do not push their own undo entries,
            // then set back to true after the switch.
            ModelStack.IsPushStack = false;
            switch (dataType)
            {
                // All three values are assigned even when null, so a model recorded without a
                // fill, stroke or foreground clears that value on the shape.
                case PropertyGridTemplateType.Shape:
                    //背景类型
                    CommonShapeDataModel csd = data as CommonShapeDataModel;
                    if (csd != null)
                    {
                        csd.ShapeFill = stylesModel.ItemStylesFontModel.TextBackgroundBrush;
                        csd.ShapeStroke = stylesModel.ItemStylesFontModel.TextBorderBrush;
                        csd.ShapeFont.FontForeground = stylesModel.ItemStylesFontModel.FontForeground;
                    }
                    break;
                case PropertyGridTemplateType.Line:
                    //线条类型
                    {
                        // Only the stroke is applied to lines; other fields of the font model are
                        // ignored.
                        LineDataModel csdM = data as LineDataModel;
                        if (csdM != null)
                        {
                            csdM.LineStroke = stylesModel.ItemStylesFontModel.TextBorderBrush;
                        }
                    }
                    break;
                case PropertyGridTemplateType.TextEditor:
                    //文字类型
                    {
                        RTBTextDataModel csdM = data as RTBTextDataModel;

                        if (csdM != null)
                        {
                            // Both auto-change flags are set before any branch, so they are raised
                            // even when the model matches no branch.
                            csdM.TextFontModel.AutoChangeFamily = true;
                            csdM.TextFontModel.AutoChangeFontSize = true;
                            // Background wins over border, which wins over font family, and only
                            // one branch runs. A model with background and border both set takes
                            // the first branch and writes both; a border-only model writes the
                            // border and a null background; a font-only model changes just the
                            // family.
                            if (stylesModel.ItemStylesFontModel.TextBackgroundBrush != null)
                            {
                                csdM.StylesItemModel.BackgroundBrush = stylesModel.ItemStylesFontModel.TextBackgroundBrush;
                                csdM.StylesItemModel.BorderBrush = stylesModel.ItemStylesFontModel.TextBorderBrush;
                                // A brush change marks the font family as not changed; the font
                                // branch below sets the flag to true.
                                csdM.StylesItemModel.IsChangedFontFamily = false;
                            }
                            else if (stylesModel.ItemStylesFontModel.TextBorderBrush != null)
                            {
                                csdM.StylesItemModel.BorderBrush = stylesModel.ItemStylesFontModel.TextBorderBrush;
                                csdM.StylesItemModel.BackgroundBrush = stylesModel.ItemStylesFontModel.TextBackgroundBrush;
                                csdM.StylesItemModel.IsChangedFontFamily = false;
                            }
                            else if (stylesModel.ItemStylesFontModel.FontFamily != null)
                            {
                                csdM.TextFontModel.FontFamily = stylesModel.ItemStylesFontModel.FontFamily;
                                csdM.StylesItemModel.IsChangedFontFamily = true;
                            }
                                                      
                        }
                    }
                    break;
                case PropertyGridTemplateType.PlatContext:
                    //板块
                    {
                        PlateControlViewModel csdM = data as PlateControlViewModel;
                        if (csdM != null)
                        {
                            // Plates follow the same order as text but have no IsChangedFontFamily
                            // flag to update.
                            csdM.PlateControlModel.TextFontModel.AutoChangeFamily = true;
                            csdM.PlateControlModel.TextFontModel.AutoChangeFontSize = true;
                            if (stylesModel.ItemStylesFontModel.TextBackgroundBrush != null)
                            {
                                csdM.PlateControlModel.StylesItemModel.BackgroundBrush = stylesModel.ItemStylesFontModel.TextBackgroundBrush;
                                csdM.PlateControlModel.StylesItemModel.BorderBrush = stylesModel.ItemStylesFontModel.TextBorderBrush;
                            }
                            else if (stylesModel.ItemStylesFontModel.TextBorderBrush != null)
                            {
                                csdM.PlateControlModel.StylesItemModel.BorderBrush = stylesModel.ItemStylesFontModel.TextBorderBrush;
                                csdM.PlateControlModel.StylesItemModel.BackgroundBrush = stylesModel.ItemStylesFontModel.TextBackgroundBrush;
                            }
                            else if (stylesModel.ItemStylesFontModel.FontFamily != null)
                            {
                                csdM.PlateControlModel.TextFontModel.FontFamily = stylesModel.ItemStylesFontModel.FontFamily;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            // Restored before SetSelectIndex runs, so the selection update works with undo pushing
            // enabled again.
            ModelStack.IsPushStack = true;
            if (SetSelectIndex != null)
            {
                //设置选中颜色
                SetSelectIndex(data);

            }
        }
        
        #endregion

        #region 布局模板

        #region 加载布局模板 入口

        /// <summary>
        /// Two layout pages are built and the page bar is sized from the grid, giving two dots with
        /// the first selected; InitGridData then enables flipping because the count is above one.
        /// </summary>
        public void InitPageLayoutStyleTemplate(Grid grid, PageBar pagebar)
        {

            InittPageLayoutTemplate1(grid);
            InittPageLayoutTemplate2(grid);
            CreatePageBar(grid, pagebar);
        }

        #endregion

        #region 加载布局模板具体


        /// <summary>
        /// The first page shows four layouts in a 2 by 2 grid.
        /// </summary>
        private void InittPageLayoutTemplate1(Grid grid)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 2);


            // The enum name passed here becomes the Image's Name, and rbtnPage_Click parses the
            // layout back out of that Name, so these strings must stay valid PlateStyleType names.
            GridTemplate.Children.Add(GetImage("Images/StyleTemplate/PageStyle/PageStyle1.png", PlateStyleType.First.ToString()));
            GridTemplate.Children.Add(GetImage("Images/StyleTemplate/PageStyle/PageStyle2.png", PlateStyleType.Second.ToString()));
            GridTemplate.Children.Add(GetImage("Images/StyleTemplate/PageStyle/PageStyle3.png", PlateStyleType.Third.ToString()));
            // The file numbers do not follow the enum order, so this image maps to Fourth; which
            // layout is applied is decided by the name argument, not by the file.
            GridTemplate.Children.Add(GetImage("Images/StyleTemplate/PageStyle/PageStyle5.png", PlateStyleType.Fourth.ToString()));

            // The new page goes into a fresh auto column and is placed in the last column, so the
            // first page lands in column 0 and the second in column 1.
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        private void InittPageLayoutTemplate2(Grid grid)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 2);

            GridTemplate.Children.Add(GetImage("Images/StyleTemplate/PageStyle/PageStyle6.png", PlateStyleType.Fifth.ToString()));
            GridTemplate.Children.Add(GetImage("Images/StyleTemplate/PageStyle/PageStyle4.png", PlateStyleType.Sixth.ToString()));
            GridTemplate.Children.Add(GetImage("Images/StyleTemplate/PageStyle/PageStyle7.png", PlateStyleType.Seventh.ToString()));
            // The fourth cell of the second page carries NoBackGround.
            GridTemplate.Children.Add(GetImage("Images/StyleTemplate/PageStyle/PageStyle.png", PlateStyleType.NoBackGround.ToString()));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }


        /// <summary>
        /// Builds a WPF pack URI for a resource compiled into the PropertyGrid assembly; imgPath
        /// must be relative to that assembly's root.
        /// </summary>
        private string GetApplicationImagePath(string imgPath)
        {
            return "pack://application:,,,/TeacherAssistant.CoursewareEditor.PropertyGrid;component/" + imgPath;
        }

        /// <summary>
        /// Direction 270 casts the shadow straight down, and depth 1 with blur 1 at opacity 0.25
        /// gives a faint one-pixel edge under each thumbnail.
        /// </summary>
        private DropShadowEffect SetShadow()
        {
            return new DropShadowEffect()
            {
                Opacity = 0.25,
                Color = Utils.ToColor("#ff5b5e62"),
                Direction = 270,
                ShadowDepth = 1,
                BlurRadius = 1
            };
        }

        /// <summary>
        /// Turns a StylesItemControl into an image-only choice: the text and line borders are
        /// collapsed, and the thumbnail sits in the image border; its click goes to rbtnPage_Click
        /// rather than rbtn_Click.
        /// </summary>
        private StylesItemControl GetImage(string strPath, string imgName)
        {
            StylesItemControl rb = new StylesItemControl();

            rb.Margin = new Thickness(1);
            ((Border)rb.FindName("borderText")).Visibility = Visibility.Collapsed;
            ((Border)rb.FindName("borderLine")).Visibility = Visibility.Collapsed;
            // The same remove-then-add pattern as CreateItemControl keeps one rbtnPage_Click
            // subscription per button.
            RadioButton _radioButton = rb.FindName("radioButton") as RadioButton;
            _radioButton.Click -= new RoutedEventHandler(rbtnPage_Click);
            _radioButton.Click += new RoutedEventHandler(rbtnPage_Click);

            // The URI must be set between BeginInit and EndInit, since a BitmapImage reads its
            // source when initialisation ends.
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.UriSource = new Uri(GetApplicationImagePath(strPath));
            bi.EndInit();


            DropShadowEffect ds = SetShadow();



            Image img = new Image();
            img.Source = bi;
            img.Margin = new Thickness(3);
            img.Effect = ds;
            // The name is the only link from the clicked control back to its layout.
            img.Name = imgName;
            Border bor = rb.FindName("borderImage") as Border;
            // NaN clears any fixed size from the control's template so the border sizes to the
            // image.
            bor.Width = double.NaN;
            bor.Height = double.NaN;
            bor.BorderThickness = new Thickness(2, 1, 1, 1);
            bor.Child = img;
            return rb;
        }
        /// <summary>
        /// Applies a page layout as one undoable step: it records the old template and plate list,
        /// lets SelectPageStyle rebuild the page, records the new plate list, and pushes a
        /// ChangePageTemplate.
        /// </summary>
        void rbtnPage_Click(object sender, RoutedEventArgs e)
        {
            RadioButton _radioButton = (RadioButton)sender;
            // FindName searches the name scope the radio button belongs to, which is the
            // StylesItemControl that GetImage filled, so it reaches the image placed there.
            Image img=((Border)_radioButton.FindName("borderImage")).Child as Image;
            if (SelectPageStyle != null && img!=null)
            {
                ChangePageTemplate cpt = new ChangePageTemplate();
                cpt.CurrentPage = Course.CurrentPage;
                cpt.OldPageTemplate = Course.CurrentPage.DesingerCanvas.PlateStyleType;
                // Enum.Parse with ignoreCase false needs the Image's Name to match a
                // PlateStyleType member exactly.
                cpt.NewPageTemplate = (PlateStyleType)Enum.Parse(typeof(PlateStyleType), img.Name, false);
                cpt.ChangePageTemplateMethod = ChangePageTemplate;
                // Plates are listed before the handler runs so the entry holds the items as they
                // were.
                cpt.OldPlateItemList = GetPlateItemList(Course.CurrentPage.DesingerCanvas);
                SelectPageStyle(img, e);
                // Taken after SelectPageStyle so the list shows the plates the new layout
                // produced; moving this above the handler would store the old plates twice.
                cpt.NewPlateItemList = GetPlateItemList(Course.CurrentPage.DesingerCanvas);
                if (Course != null)
                {
                    Course.UndoRedo.PushActionUndoActionList(cpt);
                }
                // Reports a fixed code through MessageQueueManage after each applied layout
                // change.
                MessageQueueManage.MessageQueue("KJBJ-BC052");
            }
        }
        /// <summary>
        /// Kept as the undo entry's callback so the page refresh can be delegated to whoever holds
        /// ChangePageTemplateMethod; with no delegate attached, undo and redo of a layout do
        /// nothing here.
        /// </summary>
        private void ChangePageTemplate(CoursePage page)
        {
            if (ChangePageTemplateMethod != null)
            {
                ChangePageTemplateMethod(page);
            }
        }
        /// <summary>
        /// Every child of the canvas is cast to DesignerItem, which throws if any child is another
        /// type; plates are then sorted by ZIndex, with OrderBy keeping canvas order for equal
        /// values.
        /// </summary>
        private List<DesignerItem> GetPlateItemList(DesignerCanvas designerCavs)
        {
            List<DesignerItem> rList= designerCavs.Children.Cast<DesignerItem>().
                                Where(item => item.IsPlateControl).OrderBy(item => item.ItemArrangementModel.ZIndex).ToList();
            return rList;
        }
        /// <summary>
        /// Forwards the mouse press to SelectPageStyle when one is attached, then marks the event
        /// handled in every case so it does not bubble further.
        /// </summary>
        void img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (SelectPageStyle != null)
            {
                SelectPageStyle(sender, e);
            }
            e.Handled = true;
        }
        /// <summary>
        /// One ellipse per page: the grid's child count is the number of UniformGrids added, and
        /// page 0 is selected so the bar matches the first column shown.
        /// </summary>
        private void CreatePageBar(Grid grid, PageBar pagebar)
        {
            pagebar.CreatePageEllipse(grid.Children.Count);
            pagebar.SelectPage(0);
        }
        #endregion
        #endregion

        #region 字体模板

        #region 入口
        /// <summary>
        /// Three pages of six text previews, giving a page bar with three dots.
        /// </summary>
        private void InitTextFontStylesTemplate(Grid grid, PageBar pagebar)
        {

            InitTextTemplateTab1(grid);
            InitTextTemplateTab2(grid);
            InitTextTemplateTab3(grid);
            CreatePageBar(grid, pagebar);
        }


        #endregion

        #region 具体
        /// <summary>
        /// A 2 by 3 grid holds the six styles returned by TextStylesTemplateModel, three per row.
        /// </summary>
        private void InitTextTemplateTab1(Grid grid)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 3);
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabFirst1()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabFirst2()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabFirst3()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabFirst4()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabFirst5()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabFirst6()));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        private void InitTextTemplateTab2(Grid grid)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 3);
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabSecond1()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabSecond2()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabSecond3()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabSecond4()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabSecond5()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabSecond6()));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        private void InitTextTemplateTab3(Grid grid)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 3);
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabThird1()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabThird2()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabThird3()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabThird4()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabThird5()));
            GridTemplate.Children.Add(CreateStylesItemControl(TextStylesTemplateModel.TextFontTabThird6()));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        #endregion

        #endregion

        #region 异型模板

        #region 入口
        /// <summary>
        /// Replaces the model inside StylesItemVM rather than creating a new view model, so the
        /// caller must assign a fresh StylesItemVM first or an earlier button's view model would be
        /// overwritten.
        /// </summary>
        private StylesItemModel CreateStylesItem(FontModel fm)
        {
            StylesItemVM.StylesItemModel = new StylesItemModel();
            StylesItemVM.StylesItemModel.GridWidth = 70;
            StylesItemVM.StylesItemModel.GridHeight = 50;
            StylesItemVM.StylesItemModel.BorderWidth = 62;
            StylesItemVM.StylesItemModel.BorderHeight = 42;
            StylesItemVM.StylesItemModel.ItemText = "文本";
            StylesItemVM.StylesItemModel.BorderThickness = 1;
            StylesItemVM.StylesItemModel.ItemStylesFontModel = fm;
            // The preview border and background come from the font model, so the button shows the
            // same brushes that the model applies.
            StylesItemVM.StylesItemModel.BorderBrush = fm.TextBorderBrush;
            StylesItemVM.StylesItemModel.BackgroundBrush = fm.TextBackgroundBrush;
            return StylesItemVM.StylesItemModel;
        }
        /// <summary>
        /// Each button gets its own StylesItemViewModel as DataContext, assigned through
        /// StylesItemVM, which is why StylesItemVM refers to the last button built once a page is
        /// done.
        /// </summary>
        private StylesItemControl CreateStylesItemControl(FontModel fm)
        {
            StylesItemVM = new StylesItemViewModel();
            CreateStylesItem(fm);
            StylesItemControl rb = CreateItemControl();
            // Line items show only the line border; every other kind shows the text border.
            if (_itemType == DesignerItemType.line)
            {
                ((Border)rb.FindName("borderText")).Visibility = Visibility.Collapsed;
                ((Border)rb.FindName("borderLine")).Visibility = Visibility.Visible;
            }
            else
            {
                ((Border)rb.FindName("borderLine")).Visibility = Visibility.Collapsed;
                ((Border)rb.FindName("borderText")).Visibility = Visibility.Visible;
            }
            rb.Margin = new Thickness(3);
            // The DataContext is the same view model instance that rbtn_Click expects to find in
            // the button's Tag.
            rb.DataContext = StylesItemVM;
            return rb;
        }
        #endregion

        #region 具体
        #region 线条模板
        /// <summary>
        /// Two pages, 8 line styles on the first and 6 on the second, so the page bar gets two
        /// dots.
        /// </summary>
        private void InitLineStylesTemplate(Grid grid, PageBar pagebar)
        {
            InitLineTemplate1(grid);
            InitLineTemplate2(grid);
            CreatePageBar(grid, pagebar);
        }
        /// <summary>
        /// UniformGrid fill order puts InitLineTemplate1 to 4 on the top row and the matching
        /// InitLineDwonTemplate1 to 4 on the bottom row.
        /// </summary>
        private void InitLineTemplate1(Grid grid)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 4);
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineTemplate1()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineTemplate2()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineTemplate3()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineTemplate4()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineDwonTemplate1()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineDwonTemplate2()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineDwonTemplate3()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineDwonTemplate4()));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        /// <summary>
        /// Three columns here against four on the first page, so each cell is wider on this page
        /// while the page width stays 230.
        /// </summary>
        private void InitLineTemplate2(Grid grid)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 3);

            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineTemplate5()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineTemplate6()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineTemplate7()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineDwonTemplate5()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineDwonTemplate6()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitLineDwonTemplate7()));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        #endregion


        #region 异型模板
        /// <summary>
        /// Shapes use the same two-page 8 and 6 layout as lines, filled from
        /// SharpStylesTemplateModel's shape templates.
        /// </summary>
        private void InitSharpStylesTemplate(Grid grid, PageBar pagebar)
        {
            InitSharpTemplate1(grid);
            InitSharpTemplate2(grid);
            CreatePageBar(grid, pagebar);
        }
        /// <summary>
        /// The top row gets InitTemplate1 to 4 and the bottom row InitDwonTemplate1 to 4.
        /// </summary>
        private void InitSharpTemplate1(Grid grid)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 4);
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitTemplate1()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitTemplate2()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitTemplate3()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitTemplate4()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitDwonTemplate1()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitDwonTemplate2()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitDwonTemplate3()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitDwonTemplate4()));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        private void InitSharpTemplate2(Grid grid)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 3);

            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitTemplate5()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitTemplate6()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitTemplate7()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitDwonTemplate5()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitDwonTemplate6()));
            GridTemplate.Children.Add(CreateSharpBorderStylesItemControl(SharpStylesTemplateModel.InitDwonTemplate7()));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }


        #endregion

        #region 入口
        /// <summary>
        /// Same pattern as CreateStylesItem but with smaller grid and border sizes and without
        /// copying the font model's brushes onto the item.
        /// </summary>
        private StylesItemModel CreateSharpStylesItem(FontModel fm)
        {
            StylesItemVM.StylesItemModel = new StylesItemModel();
            StylesItemVM.StylesItemModel.GridWidth = 54;
            StylesItemVM.StylesItemModel.GridHeight = 58;
            StylesItemVM.StylesItemModel.BorderWidth = 50;
            StylesItemVM.StylesItemModel.BorderHeight = 49;
            StylesItemVM.StylesItemModel.ItemText = "abc";
            StylesItemVM.StylesItemModel.BorderThickness = 1;
            StylesItemVM.StylesItemModel.ItemStylesFontModel = fm;
            // This changes the FontModel object passed in, so the template object returned by
            // SharpStylesTemplateModel now carries size 14 as well.
            StylesItemVM.StylesItemModel.ItemStylesFontModel.FontSize = 14;
            return StylesItemVM.StylesItemModel;
        }
        /// <summary>
        /// Like CreateStylesItemControl, but the image border is also collapsed and the margin is
        /// thinner on the right, top and bottom than on the left.
        /// </summary>
        private StylesItemControl CreateSharpBorderStylesItemControl(FontModel fm)
        {
            StylesItemVM = new StylesItemViewModel();
            CreateSharpStylesItem(fm);
            StylesItemControl rb = CreateItemControl();
            
            ((Border)rb.FindName("borderImage")).Visibility = Visibility.Collapsed;
            // Lines preview in the line border; graphics and other kinds use the text border.
            if (_itemType == DesignerItemType.line)
            {
                ((Border)rb.FindName("borderText")).Visibility = Visibility.Collapsed;
                ((Border)rb.FindName("borderLine")).Visibility = Visibility.Visible;
            }
            else
            {
                ((Border)rb.FindName("borderLine")).Visibility = Visibility.Collapsed;
                ((Border)rb.FindName("borderText")).Visibility = Visibility.Visible;
            }
            rb.Margin = new Thickness(2, 1, 1, 1);
            rb.DataContext = StylesItemVM;
            return rb;
        }
        #endregion

        #endregion

        #endregion

        #endregion

        #region 加载过场动画中的样式模板

        #region 加载进多媒体入口
        /// <summary>
        /// Maps a fixed label key to an icon and caption in a vertical StackPanel; a key that
        /// matches no case yields an empty panel.
        /// </summary>
        private StackPanel setContent(String st)
        {
            StackPanel sp = new StackPanel();
            switch (st)
            {
                case "页面无":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/PageAnimation/none.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "无", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });

                    break;
                case "页面淡入":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/PageAnimation/fade.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "淡入", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "页面缩放":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/PageAnimation/zoom.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "缩放", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "页面推进":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/PageAnimation/push.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "推进", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象无":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObNone.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "无", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象淡入":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObFadeIn.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "淡入", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象飞入":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObFlyIn.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "飞入", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象擦除":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObErase.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "擦除", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象缩放":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObZoomIn.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "缩放", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象上升":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObUp.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "上升", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象升起":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObUpDown.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "升起", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象下降":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObDown.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "下降", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象字幕":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObTitle.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "字幕", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象百叶窗":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObWindow.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "百叶窗", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象强调闪烁":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSLight.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "闪烁", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象强调淡入淡出":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSFadeInOut.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "淡入淡出", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象强调补色":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSColor.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "补色", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象强调字体颜色":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSFontColor.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "字体颜色", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象强调填充颜色":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSChangeColor.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "填充颜色", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象消失淡出":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEFadeOut.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "淡出", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象消失飞出":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEFlyOut.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "飞出", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象消失擦除":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEErase.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "擦除", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象消失缩放":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEZoom.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "缩放", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象消失上升":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEUp.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "上升", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象消失下沉":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEUpDown.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "下沉", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象消失下降":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEDown.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "下降", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象消失字幕":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObETitle.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "字幕", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
                case "对象消失百叶窗":
                    sp.Children.Clear();
                    sp.Children.Add(new Image()
                    {
                        Source = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEWindow.png"))),
                        VerticalAlignment = VerticalAlignment.Center,
                        Stretch = Stretch.None,
                        HorizontalAlignment = HorizontalAlignment.Center
                    });
                    sp.Children.Add(new TextBlock() { Text = "百叶窗", VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
                    break;
            }

            // The panel is new for each call, so a button built from it owns its content.
            return sp;
        }

        /// <summary>
        /// Wires an animation button to the view model already set as its DataContext, so
        /// DataContext must be assigned before this call; the view model must derive from
        /// AnimationButtonBaseViewModel or reading its command throws.
        /// </summary>
        private AnimationStyleTemplateControl CreateAnimationButton(AnimationStyleTemplateControl rb)
        {
            // TwoWay keeps the button's checked state and the view model's IsSelected in step in
            // both directions.
            Binding ChangeState = new Binding("IsSelected")
            {
                Source = rb.DataContext,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(rb, AnimationStyleTemplateControl.IsCheckedProperty, ChangeState);
            // Enablement follows IsEnable on the view model, which lets it switch a choice off
            // while keeping it visible.
            Binding ChangeEnableState = new Binding("IsEnable")
            {
                Source = rb.DataContext,
            };
            BindingOperations.SetBinding(rb, UIElement.IsEnabledProperty, ChangeEnableState);
            // Checked fires only when the button turns on, so clicking the button that is already
            // selected does not run the command again.
            System.Windows.Interactivity.EventTrigger et = new System.Windows.Interactivity.EventTrigger()
            {
                EventName = "Checked"
            };
            // The control itself is the command parameter, so the view model's command receives
            // the button that was checked.
            et.Actions.Add(new InvokeCommandAction()
            {
                Command = (rb.DataContext as AnimationButtonBaseViewModel).CreateAnimationCommand,
                CommandParameter = rb
            });
            Interaction.GetTriggers(rb).Add(et);
            return rb;
        }
        /// <summary>
        /// Same wiring for plain RadioButtons in the page-transition set; the IsChecked binding has
        /// no explicit Mode here and so uses the property's default.
        /// </summary>
        private RadioButton CreateAnimationButton(RadioButton rb)
        {
            Binding ChangeState = new Binding("IsSelected")
            {
                Source = rb.DataContext,
            };
            BindingOperations.SetBinding(rb, RadioButton.IsCheckedProperty, ChangeState);
            Binding ChangeEnableState = new Binding("IsEnable")
            {
                Source = rb.DataContext,
            };
            BindingOperations.SetBinding(rb, UIElement.IsEnabledProperty, ChangeEnableState);
            System.Windows.Interactivity.EventTrigger et = new System.Windows.Interactivity.EventTrigger()
            {
                EventName = "Checked"
            };
            et.Actions.Add(new InvokeCommandAction()
            {
                Command = (rb.DataContext as AnimationButtonBaseViewModel).CreateAnimationCommand,
                CommandParameter = rb
            });
            Interaction.GetTriggers(rb).Add(et);
            return rb;
        }
        #endregion

        #region 加载进多媒体段
        /// <summary>
        /// 加载进多媒体段
        /// </summary>
        public void InitEnterAnimationTemplate(StyleTemplateControl stc, NewAnimationControl aniCtrl)
        {
            // Rebuilds the enter-animation picker: four pages holding 3, 3, 3 and 1 buttons, then
            // a four-dot page bar with flipping enabled.
            if (stc != null)
            {
                Grid grid = stc.FindName("gridContainer") as Grid;
                grid.Children.Clear();
                PageBar pagebar = stc.FindName("pageBar") as PageBar;

                // Every button gets the same aniCtrl, so all choices act on one animation control.
                InitEnterAnimationTemplate1(grid, aniCtrl);
                InitEnterAnimationTemplate2(grid, aniCtrl);
                InitEnterAnimationTemplate3(grid, aniCtrl);
                InitEnterAnimationTemplate4(grid, aniCtrl);

                CreatePageBar(grid, pagebar);
                if (grid.Children.Count > 1)
                {
                    stc.SetCanFlip(true);
                }
                else
                {
                    stc.SetCanFlip(false);
                }

            }
        }
        private void InitEnterAnimationTemplate1(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 3);
            // The empty choice starts selected, which the TwoWay binding carries to the button's
            // checked state.
            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new EmptyEnterAniBtnViewModel { IsSelected = true, AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObNone.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObNone.png"))),
                AnimationType = "无",
                Width = 68,
                Height = 68,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Enter"
            };
            // The first button's left margin is 5 rather than 4, giving the row a slightly larger
            // left edge.
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));
            AnimationStyleTemplateControl asPanel2 = new AnimationStyleTemplateControl()
            {
                DataContext = new FadeInAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObFadeIn.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObFadeInUnable.png"))),
                AnimationType = "淡入",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Enter"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel2));
            AnimationStyleTemplateControl asPanel3 = new AnimationStyleTemplateControl()
            {
                DataContext = new FlyInAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObFlyIn.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObFlyInUnable.png"))),
                AnimationType = "飞入",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Enter"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel3));

            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        /// <summary>
        /// Second enter page: erase, zoom and float-up, each with its own image for the disabled
        /// state.
        /// </summary>
        private void InitEnterAnimationTemplate2(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 3);


            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new EraseAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObErase.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEraseUnable.png"))),
                AnimationType = "擦除",
                Width = 68,
                Height = 68,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Enter"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));
            AnimationStyleTemplateControl asPanel2 = new AnimationStyleTemplateControl()
            {
                DataContext = new FadeInZoomInAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObZoomIn.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObZoomInUnable.png"))),
                AnimationType = "缩放",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Enter"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel2));
            AnimationStyleTemplateControl asPanel3 = new AnimationStyleTemplateControl()
            {
                DataContext = new FloatInUpAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObUp.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObUpUnable.png"))),
                AnimationType = "上升",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Enter"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel3));

            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        /// <summary>
        /// Third enter page: float-down, rise and subtitle.
        /// </summary>
        private void InitEnterAnimationTemplate3(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 3);

            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new FloatInDownAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObDown.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObDownUnable.png"))),
                AnimationType = "下降",
                Width = 68,
                Height = 68,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Enter"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));
            AnimationStyleTemplateControl asPanel2 = new AnimationStyleTemplateControl()
            {
                DataContext = new RiseAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObUpDown.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObUpDownUnable.png"))),
                AnimationType = "升起",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Enter"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel2));
            AnimationStyleTemplateControl asPanel3 = new AnimationStyleTemplateControl()
            {
                DataContext = new SubtitleInAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObTitle.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObTitleUnable.png"))),
                AnimationType = "字幕",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Enter"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel3));

            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        /// <summary>
        /// The last enter page keeps three columns for one button, so it sits in the first cell at
        /// the same size as on the other pages.
        /// </summary>
        private void InitEnterAnimationTemplate4(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 3);

            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new WindowShadesEnterAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObWindow.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObWindowUnable.png"))),
                AnimationType = "百叶窗",
                Width = 68,
                Height = 68,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Enter"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));

            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        #endregion

        #region 加载强调部分
        /// <summary>
        /// 加载强调部分
        /// </summary>
        public void InitStressAnimationTemplate(StyleTemplateControl stc, NewAnimationControl aniCtrl)
        {
            // Rebuilds the emphasis picker in the same way as the enter set and sets flipping from
            // the number of pages added.
            if (stc != null)
            {
                Grid grid = stc.FindName("gridContainer") as Grid;
                grid.Children.Clear();
                PageBar pagebar = stc.FindName("pageBar") as PageBar;
                InitStressAnimationTemplate1(grid, aniCtrl);
                InitStressAnimationTemplate2(grid, aniCtrl);
                InitStressAnimationTemplate3(grid, aniCtrl);

                CreatePageBar(grid, pagebar);
                if (grid.Children.Count > 1)
                {
                    stc.SetCanFlip(true);
                }
                else
                {
                    stc.SetCanFlip(false);
                }
            }
        }
        /// <summary>
        /// Unlike the enter and exit sets, these view models also get a Text value matching the
        /// AnimationType label.
        /// </summary>
        private void InitStressAnimationTemplate1(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 3);

            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new EmptyStressAniBtnViewModel { Text = "无", IsSelected = true, AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObNone.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObNone.png"))),
                AnimationType = "无",
                Width = 68,
                Height = 68,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Stress"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));
            AnimationStyleTemplateControl asPanel2 = new AnimationStyleTemplateControl()
            {
                DataContext = new TwinkleAniBtnViewModel { Text = "闪烁", AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSLight.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSLightUnable.png"))),
                AnimationType = "闪烁",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Stress"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel2));
            AnimationStyleTemplateControl asPanel3 = new AnimationStyleTemplateControl()
            {
                DataContext = new FadeAniBtnViewModel { Text = "淡入淡出", AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSFadeInOut.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSFadeInOutUnable.png"))),
                AnimationType = "淡入淡出",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Stress"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel3));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        /// <summary>
        /// Second emphasis page: complementary colour, font colour and fill colour.
        /// </summary>
        private void InitStressAnimationTemplate2(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 3);

            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new ComplementaryColourAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSColor.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSColorUnable.png"))),
                AnimationType = "补色",
                Width = 68,
                Height = 68,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Stress"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));
            AnimationStyleTemplateControl asPanel2 = new AnimationStyleTemplateControl()
            {
                DataContext = new FontColorAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSFontColor.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSFontColorUnable.png"))),
                AnimationType = "字体颜色",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Stress"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel2));
            AnimationStyleTemplateControl asPanel3 = new AnimationStyleTemplateControl()
            {
                DataContext = new FillColorAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSChangeColor.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObSChangeColorUnable.png"))),
                AnimationType = "填充颜色",
                Width = 68,
                Height = 68,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Stress"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel3));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        private void InitStressAnimationTemplate3(Grid grid, NewAnimationControl aniCtrl)
        {
        }
        #endregion
        #region 加载离多媒体段
        /// <summary>
        /// 加载离多媒体段
        /// </summary>
        public void InitQuitAnimationTemplate(StyleTemplateControl stc, NewAnimationControl aniCtrl)
        {
            // Rebuilds the exit-animation picker: four pages of 3, 3, 3 and 1 buttons with a
            // four-dot page bar.
            if (stc != null)
            {
                Grid grid = stc.FindName("gridContainer") as Grid;
                grid.Children.Clear();
                PageBar pagebar = stc.FindName("pageBar") as PageBar;
                InitQuitAnimationTemplate1(grid, aniCtrl);
                InitQuitAnimationTemplate2(grid, aniCtrl);
                InitQuitAnimationTemplate3(grid, aniCtrl);
                InitQuitAnimationTemplate4(grid, aniCtrl);

                CreatePageBar(grid, pagebar);
                if (grid.Children.Count > 1)
                {
                    stc.SetCanFlip(true);
                }
                else
                {
                    stc.SetCanFlip(false);
                }
            }
        }
        private void InitQuitAnimationTemplate1(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 3);

            // Exit buttons are also aligned left inside their cells, unlike the enter and emphasis
            // buttons.
            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new EmptyQuitAniBtnViewModel { IsSelected = true, AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObNone.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObNone.png"))),
                AnimationType = "无",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));
            AnimationStyleTemplateControl asPanel2 = new AnimationStyleTemplateControl()
            {
                DataContext = new FadeOutAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEFadeOut.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEFadeOutUnable.png"))),
                AnimationType = "淡出",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel2));
            AnimationStyleTemplateControl asPanel3 = new AnimationStyleTemplateControl()
            {
                DataContext = new FlyOutAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEFlyOut.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEFlyOutUnable.png"))),
                AnimationType = "飞出",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel3));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        /// <summary>
        /// Second exit page: erase, zoom-out and float-up.
        /// </summary>
        private void InitQuitAnimationTemplate2(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 3);

            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new EraseQuitAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEErase.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEEraseUnable.png"))),
                AnimationType = "擦除",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));
            AnimationStyleTemplateControl asPanel2 = new AnimationStyleTemplateControl()
            {
                DataContext = new FadeOutZoomOutAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEZoom.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEZoomUnable.png"))),
                AnimationType = "缩放",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel2));
            AnimationStyleTemplateControl asPanel3 = new AnimationStyleTemplateControl()
            {
                DataContext = new FloatOutUpAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEUp.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEUpUnable.png"))),
                AnimationType = "上升",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel3));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        /// <summary>
        /// Third exit page: float-down, sink and subtitle.
        /// </summary>
        private void InitQuitAnimationTemplate3(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 3);

            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new FloatOutDownAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEDown.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEDownUnable.png"))),
                AnimationType = "下降",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));
            AnimationStyleTemplateControl asPanel2 = new AnimationStyleTemplateControl()
            {
                DataContext = new SinkAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEUpDown.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEUpDownUnable.png"))),
                AnimationType = "下沉",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel2));
            // The third button here has left margin 5, where the third buttons on the other pages
            // use 4.
            AnimationStyleTemplateControl asPanel3 = new AnimationStyleTemplateControl()
            {
                DataContext = new SubtitleOutAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObETitle.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObETitleUnable.png"))),
                AnimationType = "字幕",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(5, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel3));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        /// <summary>
        /// A 1 by 2 grid for the single last button, so its cell is wider than on the three-column
        /// pages.
        /// </summary>
        private void InitQuitAnimationTemplate4(Grid grid, NewAnimationControl aniCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(1, 2);

            AnimationStyleTemplateControl asPanel = new AnimationStyleTemplateControl()
            {
                DataContext = new WindowShadesQuitAniBtnViewModel { AniCtrl = aniCtrl },
                NormalImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEWindow.png"))),
                UnEnabledImage = new BitmapImage(new Uri(this.GetApplicationImagePath("Images/Animation/ObjectAnimation/ObEWindowUnable.png"))),
                AnimationType = "百叶窗",
                Width = 68,
                Height = 68,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new Thickness(4, 0, 4, 0),
                GroupName = "Quit"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel));
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        #endregion

        #region 加载页切换动画
        /// <summary>
        /// 加载页切换动画
        /// </summary>
        public void InitPageAnimationTemplate(StyleTemplateControl stc, NewPageAnimation pageCtrl)
        {
            // Builds the page-transition picker, a single page, so the page bar gets one dot and
            // flipping is turned off.
            if (stc != null)
            {
                Grid grid = stc.FindName("gridContainer") as Grid;
                grid.Children.Clear();
                PageBar pagebar = stc.FindName("pageBar") as PageBar;

                // Takes the NewPageAnimation control instead of NewAnimationControl, and all four
                // buttons share it.
                InitPageAnimationTemplate1(grid, pageCtrl);

                CreatePageBar(grid, pagebar);
                if (grid.Children.Count > 1)
                {
                    stc.SetCanFlip(true);
                }
                else
                {
                    stc.SetCanFlip(false);
                }
            }
        }
        /// <summary>
        /// One 2 by 2 page holds the four transition choices, with the empty one first and
        /// selected.
        /// </summary>
        private void InitPageAnimationTemplate1(Grid grid, NewPageAnimation pageCtrl)
        {
            UniformGrid GridTemplate = CreateUniformGrid(2, 2);

            // Plain RadioButtons reuse the style of the RadioButton in ASTC's Content and take
            // their icon and caption from setContent.
            RadioButton asPanel1 = new RadioButton()
            {
                DataContext = new EmptyPageAniBtnViewModel { IsSelected = true, AniCtrl = pageCtrl },
                Style = (ASTC.Content as RadioButton).Style,
                Width = 75,
                Height = 70,
                Margin = new Thickness(20,5,20,5),
                Content = setContent("页面无"),
                GroupName = "Page"
            };
            // The RadioButton overload of CreateAnimationButton binds these to their page view
            // models just as the object animation buttons are bound.
            GridTemplate.Children.Add(CreateAnimationButton(asPanel1));
            RadioButton asPanel2 = new RadioButton()
            {
                DataContext = new FadeInPageAniBtnViewModel { AniCtrl = pageCtrl },
                Style = (ASTC.Content as RadioButton).Style,
                Width = 75,
                Height = 70,
                Margin = new Thickness(20,5,20,5),
                Content = setContent("页面淡入"),
                GroupName = "Page"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel2));
            RadioButton asPanel3 = new RadioButton()
            {
                DataContext = new ZoomPageAniBtnViewModel { AniCtrl = pageCtrl },
                Style = (ASTC.Content as RadioButton).Style,
                Width = 75,
                Height = 70,
                Margin = new Thickness(20, 5, 20, 5),
                Content = setContent("页面缩放"),
                GroupName = "Page"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel3));
            RadioButton asPanel4 = new RadioButton()
            {
                DataContext = new PushOnPageAniBtnViewModel { AniCtrl = pageCtrl },
                Style = (ASTC.Content as RadioButton).Style,
                Width = 75,
                Height = 70,
                Margin = new Thickness(20, 5, 20, 5),
                Content = setContent("页面推进"),
                GroupName = "Page"
            };
            GridTemplate.Children.Add(CreateAnimationButton(asPanel4));

            // Placed in a newly added last column like every other page, though with a single page
            // this is column 0 after a fresh clear.
            grid.Children.Add(GridTemplate);
            grid.ColumnDefinitions.Add(AddColumn());
            Grid.SetColumn(GridTemplate, grid.ColumnDefinitions.Count - 1);
        }
        #endregion

        #endregion
    }
}
