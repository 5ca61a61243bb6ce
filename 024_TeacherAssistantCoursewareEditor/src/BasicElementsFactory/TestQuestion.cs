/*
 * Adds test questions to the courseware design canvas and builds the property panel shown when one
 * is selected. InitControl runs from a button inside a popup. It closes the popup, creates the
 * question type named by the button's Tag, lists it in the courseware's file list, wraps it in a
 * DesignerItem and subscribes to its deletion. InitProperty later takes a cached property control
 * and binds its data context and its arrangement, animation and new-animation tabs to the selected
 * item. The deletion handler stops any media that the deleted question is playing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Cache;

using System.Windows.Controls.Primitives;

using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel;
using TeacherAssistant.CoursewareEditor.ViewModel;





namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class TestQuestion : ElementBase
    {

        /// <summary>
        /// Expects item to be a DesignerItem and returns null when that item has no content.
        /// </summary>
        public override UserControl InitProperty(object item, Courseware Course)
        {
            
            DesignerItem item2 = item as DesignerItem;
            if (item2.Content != null)
            {
                // The property control comes from a per-courseware cache keyed by the item's
                // ChildTypeExtend and content, so one control instance may be reused across
                // several selections.
                UserControl control1 = PropertyControlCache.GetInstance(Course).GetControl(item2.ChildTypeExtend,Course,item2.Content);

                 // The cached control may still hold the view model from an earlier selection, so
                 // its answers are cleared before it is rebound.
                 if (control1.DataContext is LineItemViewModel)
                 {
                     (control1.DataContext as LineItemViewModel).ClearPropertyAnswer();

                 }
              
                UserControl tempUC = item2.Content as UserControl;
                if (tempUC != null)
                {
                    // Binding the panel to the question's own view model makes property edits act
                    // on the question on the canvas.
                    control1.DataContext = tempUC.DataContext;

                    LineItemViewModel VM = control1.DataContext as LineItemViewModel;
                    if (VM != null)
                    {
                        VM.ClearPropertyAnswer();
                    }
                }
               

                // Depends on a fixed tab order: index 2 holds the arrangement control inside a
                // ScrollViewer, index 3 the animation control, and index 4 the new-animation
                // control.
                TabControl tabControl = control1.Content as TabControl;
                TabItem tab = tabControl.Items[2] as TabItem;
                ScrollViewer tabScrollViewer = tab.Content as ScrollViewer;
                ArrangementControl ArrangementControl = tabScrollViewer.Content as ArrangementControl;

                ArrangementControl.InitIntegerCourse(Course);

                // Each view model is created only the first time and reused on later selections of
                // the cached control.
                if (!(ArrangementControl.DataContext is ArrangementViewModel))
                {
                    ArrangementControl.DataContext = new ArrangementViewModel(Course);
                }
                ArrangementViewModel ArrangementVM = ArrangementControl.DataContext as ArrangementViewModel;

                // Assigns the item's own arrangement model so edits apply to this item, then
                // resets the size limits to 748 by 1004 on every selection.
                ArrangementVM.ArrangementModel = item2.ItemArrangementModel;
                ArrangementVM.ArrangementModel.ItemMaxHeight = 748d;
                ArrangementVM.ArrangementModel.ItemMaxWidth = 1004d;

                TabItem tab1 = tabControl.Items[3] as TabItem;
                AnimationControl AnimationControl = tab1.Content as AnimationControl;

                if (!(AnimationControl.DataContext is AnimationViewModel))
                {
                    AnimationControl.DataContext = new AnimationViewModel(Course);
                }
                AnimationViewModel AnimationVM = AnimationControl.DataContext as AnimationViewModel;

                // Points the animation tab at this item's animation name model and item name.
                AnimationVM.NameModel = item2.ItemAnimationNameModel;
                
                AnimationVM.ItemName = item2.ItemName;
                TabItem tab2 = tabControl.Items[4] as TabItem;
                NewAnimationControl newAnimationControl = tab2.Content as NewAnimationControl;
                
                // The animation templates are reloaded for the current courseware before the
                // properties refresh.
                newAnimationControl.VM.InitAnimationTemplate(Course);
                newAnimationControl.VM.UpdateProperty();

                return control1;

            }
            return null;
        }



        /// <summary>
        /// No property panel is prebuilt for this element type.
        /// </summary>
        public override UserControl InitPropertyCache( Courseware Course)
        {
            
            return null;
        }
        /// <summary>
        /// Holds only the most recently created question; the deleted handler stops media on the
        /// deleted item's own control.
        /// </summary>
        UserControl control;

        /// <summary>
        /// Does nothing unless para is a Button, which is expected to sit in a WrapPanel, inside a
        /// Border, inside a Popup.
        /// </summary>
        public override void InitControl(Courseware Course, object para = null)
        {
            if (para != null && para is System.Windows.Controls.Button)
            {
                Button button = para as System.Windows.Controls.Button;
                Popup popup = ((button.Parent as WrapPanel).Parent as Border).Parent as Popup;
                popup.IsOpen = false;

                DesignerCanvas designer = Course.CurrentPage.DesingerCanvas;
                designer.designerItemType = DesignerItemType.TestQuestion;
                // The Tag text must parse as an integer, which is cast to QuestionsType; for
                // example, a Tag of "2" becomes (QuestionsType)2.
                int questionType = int.Parse(button.Tag.ToString());

                this.control=TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel.QuestionCreator.CreateQuestion(Course, (QuestionsType)questionType, false, true);
                // The enum name of the question type is used both as the entry's key text and as
                // its second argument.
                Course.CoursewareStaticList.FileList.Add(new KeyValuePair<string, UserControl>(((QuestionsType)questionType).ToString(), control), ((QuestionsType)questionType).ToString());
                
                DesignerItem designerItem = designer.CreateDesignerItem(control);
                // Each created item gets its own subscription, so the handler runs for whichever
                // question is deleted.
                designerItem.Deleted += item_Deleted;
                designerItem.ChildTypeExtend = DesignerItemType.TestQuestion;
                
                designerItem.AllowedRotate = false;
                
                // Controls that implement IParentControl receive back-references to their designer
                // item and canvas.
                if (control is IParentControl)
                {
                    (control as IParentControl).ParentDesignerItem = designerItem;
                    (control as IParentControl).ParentDesignerCanvas = designer;
                }
            }
        }

        /// <summary>
        /// When the sender is not a DesignerItem, the handler falls back to the most recently
        /// created question's control.
        /// </summary>
        void item_Deleted(object sender, EventArgs e)
        {
            DesignerItem deletedItem = sender as DesignerItem;
            if (deletedItem == null)
            {
                StopAllMediaPlayer();
                return;
            }
            if (deletedItem.Content is IQuestionsMedia)
            {
                (deletedItem.Content as IQuestionsMedia).StopAllMedia();
            }
        }

        private void StopAllMediaPlayer()
        {
            if (control == null)
                return;
             if (control is IQuestionsMedia)
            {
                (control as IQuestionsMedia).StopAllMedia();
            }
        }

        /// <summary>
        /// Forwards a request to leave full-screen video to EditorWindowViewModel.
        /// </summary>
        private void DesingerCanvas_OnExitVideoFullScreen(UserControl obj)
 {
     EditorWindowViewModel.ExitVideoFullScreen(obj);

 }
        /// <summary>
        /// Forwards a request to show video full screen to EditorWindowViewModel.
        /// </summary>
        private void DesingerCanvas_OnVideoFullScreen(UserControl obj)
 {
     EditorWindowViewModel.VideoFullScreen(obj);
 }
    }
}
