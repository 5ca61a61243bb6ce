/*
 * Binds the cached line property panel to a selected two-node line and applies style templates to
 * it. InitProperty fills the style template tab (0), size and position (1), animation (2) and new
 * animation (3), and stores the item in a static ParentItem. SelectStylesTemplate later reads that
 * item and copies only the template's border brush into the line's stroke.
 */
using System.Windows.Controls;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.View;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model.Interface;
using TeacherAssistant.CoursewareEditor.Model.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.Shape;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;


namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class ShapeLine : ElementBase
    {
        /// <summary>
        /// Line last bound by InitProperty and read by the static template callback; unlike Shape,
        /// this class has no Dispose that clears it.
        /// </summary>
        private static DesignerItem ParentItem
        {
            get;
            set;
        }

        public override UserControl InitProperty(object item, Courseware Course)
        {
            DesignerItem designerItem = item as DesignerItem;
            var control = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Line, Course) as LinePropertyControl;

            var expander = control.Content as TabControl;
            // Only TwoNodeLine content produces a panel; any other content returns null and leaves
            // the control untouched.
            if (designerItem.Content is TwoNodeLine)
            {
                (designerItem.Content as TwoNodeLine).Focus();
                NodeLineViewModel lineVM = (designerItem.Content as TwoNodeLine).DataContext as NodeLineViewModel;
                control.LineVM = lineVM.LineModel;

                // Arrangement is at index 1 and animation at index 2, one lower than in Shape,
                // which has a text tab at index 1.
                var arrangementControl = (((expander.Items[1] as TabItem).Content as ScrollViewer).Content as ArrangementControl);
                arrangementControl.InitIntegerCourse(Course);
                // A view model is created once per control and then reused, with each new item's
                // arrangement model assigned to it.
                if (!(arrangementControl.DataContext is ArrangementViewModel))
                {
                    arrangementControl.DataContext = new ArrangementViewModel(Course);
                }
                ArrangementViewModel arrangementModelViewModel = arrangementControl.DataContext as ArrangementViewModel;
                arrangementModelViewModel.ArrangementModel = designerItem.ItemArrangementModel;
                // Both minimum width and minimum height become 20 on the item's arrangement model.
                arrangementModelViewModel.ArrangementModel.ItemMinWidth = arrangementModelViewModel.ArrangementModel.ItemMinHeight = 20;

                var animationControl = (expander.Items[2] as TabItem).Content as AnimationControl;
                if (!(animationControl.DataContext is AnimationViewModel))
                {
                    animationControl.DataContext = new AnimationViewModel(Course);
                }
                AnimationViewModel animaitonViewModel = animationControl.DataContext as AnimationViewModel;
                animaitonViewModel.NameModel = designerItem.ItemAnimationNameModel;
                animaitonViewModel.ItemName = designerItem.ItemName;
                
                // 样式模板
                var StyleTempleteControl = (expander.Items[0] as TabItem).FindName("templeteControl") as StyleTemplateControl;
                StyleTempleteControl.SetSelectIndex(lineVM.LineModel);
                var styleTempleteViewModel = StyleTempleteControl.DataContext as StyleTemplateViewModel;
                // The static SelectStylesTemplate depends on ParentItem, which is assigned below,
                // being set before any template is picked.
                styleTempleteViewModel.SelectPageStyle = SelectStylesTemplate;
                styleTempleteViewModel.TemplateType = PropertyGridTemplateType.Line;
                styleTempleteViewModel.Data = lineVM.LineModel;
                styleTempleteViewModel.Course = Course;
                styleTempleteViewModel.SetSelectIndex = new StyleTemplateViewModel.SetSelectIndexDelegate(StyleTempleteControl.SetSelectIndex);
                ParentItem = designerItem;

                NewAnimationControl animationUc = (expander.Items[3] as TabItem).Content as NewAnimationControl;
                // Loads the course's animation templates into the new animation tab, then
                // refreshes its properties.
                animationUc.VM.InitAnimationTemplate(Course);
                animationUc.VM.UpdateProperty();
                return control;
            }
            return null;

        }

        /// <summary>
        /// Applies a picked template to the last bound line: only TextBorderBrush is used, and it
        /// becomes the line stroke, so the template's fill and font colors are ignored.
        /// </summary>
        private static void SelectStylesTemplate(object sender, object e)
        {
            var stylesItemModel = e as StylesItemModel;

            NodeLineViewModel lineVM = (ParentItem.Content as TwoNodeLine).DataContext as NodeLineViewModel;

            lineVM.LineModel.LineStroke = stylesItemModel.ItemStylesFontModel.TextBorderBrush;
        }

        public override UserControl InitPropertyCache(Courseware Course)
        {
            LinePropertyControl control = new LinePropertyControl(Course);
            // Hides the element-visibility option on the cached panel, as the audio, Flash and
            // media handlers do.
            control.ShowElementVisibility = System.Windows.Visibility.Collapsed;
            return control;
        }

        public override void InitControl(Courseware Course, object para = null)
        {
        }

    }
}
