/*
 * Supplies the editor element for the sentence-making teaching template. InitPropertyCache builds
 * the property panel: tab 0 gets the content template and tab 1 gets a MakeSenTextFontControl,
 * whose font editor is set up once. InitProperty takes the cached panel for this item type and
 * binds it to the selected item's model. Along the way it locks the item's size and rotation,
 * wires layout on tab 2 and animation on tab 3, and points the text tab at the item's rich text
 * box. InitControl places a new 984 by 728 control on the current page and selects it.
 */
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Interface;
using System.Windows.Controls;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BasicElements;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using Quanevel.Common.Utility;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    /// <summary>
    /// 造句
    /// </summary>
    public class MakeSentence : ElementBase
    {
        #region Methods

        /// <summary>
        /// 初始化造句
        /// </summary>
        /// <returns></returns>
        public override UserControl InitProperty(object item, PageManager.Courseware Course)
        {
            // The item must be a DesignerItem whose Content is a MakeSentenceControl: the as-casts
            // below are dereferenced without checks, so any other item throws
            // NullReferenceException.
            DesignerItem designItem = item as DesignerItem;
            // Turning off rotation and every resize handle keeps the item at the 984 by 728 size
            // that InitControl gave it.
            designItem.AllowedRotate = false;
            designItem.CanResizeHeight = false;
            designItem.CanResizeWidth = false;
            designItem.ShowCenterResizer = false;
            designItem.ShowCornerResizer = false;
            // The panel comes from the per-course cache under MaketSentence, so one instance is
            // rebound on each selection; DataContexts left by a previously selected item are
            // overwritten below.
            TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate.TeachingTemplatePropertyControl templateCon = Cache.PropertyControlCache.GetInstance(Course).GetControl(Core.Model.DesignerItemType.MaketSentence, Course) as TeachingTemplatePropertyControl;
            TabControl tabControl = templateCon.Content as TabControl;
            var mdel = (designItem.Content as MakeSentenceControl).VM.Model;
            // A control whose view model has no model yet gets the panel back without any binding,
            // layout, animation or font setup.
            if (mdel == null)
                return templateCon;
            templateCon.DataContext = mdel;

            // The content-template tab gets the model explicitly, so it binds even if it carries a
            // DataContext of its own.
            var templatecontrol = (tabControl.Items[0] as TabItem).Content as Control;
            templatecontrol.DataContext = mdel;

            var ms = designItem.Content as MakeSentenceControl;
            var mode = ms.VM.Model;            
            // Gives the model a back-reference to the designer item that is now selected.
            mode.CurDesItem = designItem;
            if (ms != null)
            {
                // The command is created only once per model; UpdateBinding then refreshes the
                // model's bindings so they pick up the new command, and later selections keep the
                // same command.
                if ((mode).GotFocusCommand == null)
                {
                    (mode).GotFocusCommand = new TeacherAssistant.CoursewareEditor.CommonUtils.DelegateCommand<object>(GotFocusCommandExecute);
                    (mode).UpdateBinding();
                }
                ms.Focus();
            }

            #region 布局
            // Tab 2 holds an ArrangementControl inside a ScrollViewer. Its view model is created
            // on first use and reused afterwards; only its ArrangementModel is swapped for each
            // item.
            TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty.ArrangementControl layoutcontrol = ((tabControl.Items[2] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
            if (!(layoutcontrol.DataContext is ArrangementViewModel))
            {
                layoutcontrol.DataContext = new ArrangementViewModel(Course);
            }
            
            TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.ArrangementViewModel vm = layoutcontrol.DataContext as TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.ArrangementViewModel;

            vm.ArrangementModel = designItem.ItemArrangementModel;

            // Sets both minimums to 20 on the selected item's own arrangement model.
            vm.ArrangementModel.ItemMinWidth = vm.ArrangementModel.ItemMinHeight = 20;
            #endregion

            #region 动画
            // Tab 3 holds the animation editor. The course's animation templates are loaded before
            // UpdateProperty refreshes the view, and in that order.
            TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty.NewAnimationControl animationControl = (tabControl.Items[3] as TabItem).Content as NewAnimationControl;
            animationControl.VM.InitAnimationTemplate(Course);
            animationControl.VM.UpdateProperty();
            #endregion

            #region 文本样式

            // Tab 1 holds two font editors: this one works on the Interpretation rich text box,
            // and the one fetched further down works on the title.
            TextFontControl textfontcontrol = ((tabControl.Items[1] as TabItem).Content as MakeSenTextFontControl).TextFontControlPublic;
            TextFontViewModel tfvm = (TextFontViewModel)textfontcontrol.DataContext;

            TextStyleModel colsestyle;
            // The style is read from the rich text box's Tag; anything other than a TextStyleModel
            // yields null.
            colsestyle = (ms.Interpretation).Tag as TextStyleModel;

            // The item and the rich text box are assigned after the two flags are switched off, so
            // the flags already hold when the view model sees its new targets.
            tfvm.designerItem = designItem;
            tfvm.IsAutoCalInfo = false;
            tfvm.FontModelValueModel.AutoChangeFamily = false;
            tfvm.richTextBox = ms.Interpretation;

            // Without a stored style, FontModelValueModel is left as it was, which may be the one
            // set for a previously selected item.
            if (colsestyle != null)
            {
                tfvm.FontModelValueModel = colsestyle.TextFontModel;
            }

            var questionTitleFontControl = (((tabControl.Items[1] as TabItem).Content) as MakeSenTextFontControl).QuestionTextFontControl;

            // The title font editor is bound directly to the model's TitleAttribute, not to a
            // separate font view model.
            questionTitleFontControl.DataContext = mdel.TitleAttribute;
            #endregion
            return templateCon;
        }

        /// <summary>
        /// 初始化造句属性内容
        /// </summary>
        /// <returns></returns>
        public override UserControl InitPropertyCache(PageManager.Courseware Course)
        {
            // A fresh panel is built here; only tabs 0 and 1 are filled, and tabs 2 and 3 stay as
            // TeachingTemplatePropertyControl supplies them.
            TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate.TeachingTemplatePropertyControl templateCon = new TeachingTemplatePropertyControl(Course);
            TabControl tabControl = templateCon.Content as TabControl;
            (tabControl.Items[0] as TabItem).Content = new MakeSentenceStyleTemplateControl();//内容模板

            MakeSenTextFontControl textfontcontrol = new MakeSenTextFontControl();
            (tabControl.Items[1] as TabItem).Content = textfontcontrol;//文本

            // The text editor is configured once, when the panel is built, rather than on every
            // selection.
            SetTextFontControl(textfontcontrol);
            return templateCon;
        }

        public override void InitControl(PageManager.Courseware Course, object para = null)
        {

            // Each currently selected item is deselected before the new item is created.
            DesignerCanvas rootDesigner = Course.CurrentPage.DesingerCanvas;
            rootDesigner.SelectionService.CurrentSelection.ForEach(s => s.IsSelected = false);

            MakeSentenceControl ctl = new MakeSentenceControl(Course);
            ctl.Width = 984;
            ctl.Height = 728;

            // The canvas item type is set before CreateDesignerItem is called on the same canvas,
            // so the type is in place while the new item is created.
            rootDesigner.designerItemType = Core.Model.DesignerItemType.MaketSentence;
            var newItem = rootDesigner.CreateDesignerItem(ctl);
            // The new item is added to the canvas selection, so it ends up selected.
            rootDesigner.SelectionService.CurrentSelection.Add(newItem);


        }

        #region 选项状态改变

        private void GotFocusCommandExecute(object obj)
        {

        }
        #endregion
        #endregion

        #region MyRegion

        /// <summary>
        /// Shows only the font controls this template uses: the corner-decoration button and the
        /// alignment border stay visible. Underline, superscript, subscript, line height and
        /// paragraph spacing are hidden, using Hidden rather than Collapsed so that they keep their
        /// layout space. Elements are looked up with FindName, so a renamed element in the font
        /// control returns null and the cast throws.
        /// </summary>
        private void SetTextFontControl(MakeSenTextFontControl control)
        {
            TextFontControl textfontcontrol = control.TextFontControlPublic;
            textfontcontrol.DataContext = new TeachingTemplateFontViewModel();

            (textfontcontrol.FindName("TextDecorationsTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = Visibility.Hidden;
            (textfontcontrol.FindName("TextDecorationsWithRightCornerTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = Visibility.Visible;

            (textfontcontrol.FindName("SuperscriptTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = Visibility.Hidden;
            (textfontcontrol.FindName("SubscriptTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = Visibility.Hidden;

            (textfontcontrol.FindName("borderAlignment") as System.Windows.Controls.Border).Visibility = Visibility.Visible;
            (textfontcontrol.FindName("LineHeightGrid") as System.Windows.Controls.Grid).Visibility = Visibility.Hidden;
            (textfontcontrol.FindName("ParagraphHeightGrid") as System.Windows.Controls.Grid).Visibility = Visibility.Hidden;
        }
        #endregion
    }
}
