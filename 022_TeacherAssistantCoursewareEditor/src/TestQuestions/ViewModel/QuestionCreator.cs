/*
 * Builds the WPF pieces for the five test-question types and turns a live question back into XML.
 * CreateQuestion makes the outer editing control and, by default, gives it a fresh view model as
 * its DataContext. The Create* helpers wrap an existing view model in a ContentControl. That
 * wrapper's template is picked from the model's DisplayMode by a per-type converter.
 * GetQuestionData reads the view model back from an element's DataContext, copies the element's
 * minimum size into the model when the element is a ContentControl, and serializes the model with
 * XmlHelper; it first resets the GroupName that CreateSingleChoice and CreateJudgement assign.
 */
using System;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View;
using System.Windows.Controls;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.Converter;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel
{
    public class QuestionCreator
    {
        /// <summary>
        /// Builds the editing control for a question type. IsPresent goes to every control's
        /// constructor. When isInited is false, the control comes back with no size and no
        /// DataContext, so the caller must supply both. Any type not
        /// listed here returns null.
        /// </summary>
        public static UserControl CreateQuestion(TeacherAssistant.CoursewareEditor.PageManager.Courseware Course, QuestionsType qt, bool IsPresent = false , bool isInited = true/*是否进行初始化操作*/)
        {
            // Every initialised control starts at 984 by 728; only the minimum size differs by
            // type. Choice controls can shrink to 340 by 450 and judgement to 305 by 186.
            // Fill-blanks and line-item set their minimum equal to the starting size, so they
            // never go below 984 by 728.
            switch (qt)
            {
                case QuestionsType.SingleChoice:
                    SingleChoiceControl singleChoiceContainer = new SingleChoiceControl(Course, IsPresent);
                    if (isInited)
                    {
                        SingleChoiceViewModel singleChoice = new SingleChoiceViewModel();
                        singleChoiceContainer.Width = 984;
                        singleChoiceContainer.Height = 728;
                        singleChoiceContainer.MinWidth = 340;
                        singleChoiceContainer.MinHeight = 450;
                        singleChoiceContainer.DataContext = singleChoice;
                    }
                    return singleChoiceContainer;
                case QuestionsType.MultipleChoice:
                    MultipleChoiceControl multipleChoiceContainer = new MultipleChoiceControl(Course, IsPresent);
                    if (isInited)
                    {
                        MultipleChoiceViewModel multipleChoice = new MultipleChoiceViewModel();
                        multipleChoiceContainer.Width = 984;
                        multipleChoiceContainer.Height = 728;
                        multipleChoiceContainer.MinWidth = 340;
                        multipleChoiceContainer.MinHeight = 450;
                        multipleChoiceContainer.DataContext = multipleChoice;
                    }

                    return multipleChoiceContainer;
                case QuestionsType.Judgement:
                    JudgementControl judgementContainer = new JudgementControl(Course, IsPresent);
                    if (isInited)
                    {
                        JudgementViewModel judgement = new JudgementViewModel();
                        judgementContainer.Width = 984;
                        judgementContainer.Height = 728;
                        judgementContainer.MinWidth = 305;
                        judgementContainer.MinHeight = 186;
                        judgementContainer.DataContext = judgement;
                    }
                    return judgementContainer;
                case QuestionsType.FillBlanks:
                    FillBlanksControl fillBlanksControl = new FillBlanksControl(Course, IsPresent);
                    if (isInited)
                    {
                        FillBlanksViewModel fillBlanks = new FillBlanksViewModel();
                        fillBlanksControl.Width = fillBlanksControl.MinWidth = 984;
                        fillBlanksControl.Height = fillBlanksControl.MinHeight = 728;
                        fillBlanksControl.DataContext = fillBlanks;
                    }
                    return fillBlanksControl;
                case QuestionsType.LineItem:
                    LineItemControl lineItemControl = new LineItemControl(Course, IsPresent);
                    if (isInited)
                    {
                        LineItemViewModel lineItemViewModel = new LineItemViewModel();
                        lineItemControl.Width = lineItemControl.MinWidth = 984;
                        lineItemControl.Height = lineItemControl.MinHeight = 728;
                        lineItemControl.DataContext = lineItemViewModel;
                        return lineItemControl;
                    }
                    return lineItemControl;
            }
            return null;
        }

        public static ContentControl CreateSingleChoice(SingleChoiceViewModel question, FrameworkElement control)
        {
            ContentControl singleChoice = new ContentControl();
            // Each call gives the model a new GroupName from a fresh GUID, so wrappers built for
            // different models never share a name; GetQuestionData later replaces it with the
            // empty-GUID string before saving.
            question.Model.GroupName = Guid.NewGuid().ToString();
            singleChoice.DataContext = question;
            singleChoice.HorizontalAlignment = HorizontalAlignment.Stretch;
            singleChoice.VerticalAlignment = VerticalAlignment.Stretch;
            // The template is not fixed here: the binding hands the model's DisplayMode to
            // SingleChoiceTemplateConverter, which returns the ControlTemplate to use, and the
            // caller's control goes along as the converter parameter.
            singleChoice.SetBinding(Control.TemplateProperty, new System.Windows.Data.Binding("DisplayMode") { Source = question.Model, Converter = new SingleChoiceTemplateConverter(), ConverterParameter = control });
            return singleChoice;
        }

        /// <summary>
        /// Same wrapping as CreateSingleChoice, but nothing on the model is changed, so no group
        /// name is assigned.
        /// </summary>
        public static ContentControl CreateMultipleChoice(MultipleChoiceViewModel question, FrameworkElement control)
        {
            ContentControl multipleChoice = new ContentControl();
            multipleChoice.DataContext = question;
            multipleChoice.HorizontalAlignment = HorizontalAlignment.Stretch;
            multipleChoice.VerticalAlignment = VerticalAlignment.Stretch;
            multipleChoice.SetBinding(Control.TemplateProperty, new System.Windows.Data.Binding("DisplayMode") { Source = question.Model, Converter = new MultipleChoiceTemplateConverter(), ConverterParameter = control });
            return multipleChoice;
        }

        /// <summary>
        /// Unlike the other helpers it takes no control, so its converter gets no parameter; that
        /// converter comes from the Model.TestQuestions namespace rather than the Converter
        /// namespace the others use.
        /// </summary>
        public static ContentControl CreateFillBlanks(FillBlanksViewModel question)
        {
            ContentControl fillBlanks = new ContentControl();
            fillBlanks.DataContext = question;
            fillBlanks.HorizontalAlignment = HorizontalAlignment.Stretch;
            fillBlanks.VerticalAlignment = VerticalAlignment.Stretch;
            fillBlanks.SetBinding(Control.TemplateProperty, new System.Windows.Data.Binding("DisplayMode") { Source = question.Model, Converter = new TeacherAssistant.CoursewareEditor.Model.TestQuestions.FillBlanksTemplateConverter() });
            return fillBlanks;
        }

        public static ContentControl CreateJudgement(JudgementViewModel question, FrameworkElement control)
        {
            ContentControl judgement = new ContentControl();
            // As in CreateSingleChoice, each call assigns a new GUID name, which GetQuestionData
            // resets before serializing.
            question.Model.GroupName = Guid.NewGuid().ToString();
            judgement.DataContext = question;
            judgement.HorizontalAlignment = HorizontalAlignment.Stretch;
            judgement.VerticalAlignment = VerticalAlignment.Stretch;
            judgement.SetBinding(Control.TemplateProperty, new System.Windows.Data.Binding("DisplayMode") { Source = question.Model, Converter = new JudgementTemplateConverter(), ConverterParameter = control });
            return judgement;
        }

        /// <summary>
        /// Same pattern for line-item questions; the model is left unchanged.
        /// </summary>
        public static ContentControl CreateLineItem(LineItemViewModel question, FrameworkElement control)
        {
            ContentControl lineItem = new ContentControl();
            lineItem.DataContext = question;
            lineItem.HorizontalAlignment = HorizontalAlignment.Stretch;
            lineItem.VerticalAlignment = VerticalAlignment.Stretch;
            lineItem.SetBinding(Control.TemplateProperty, new System.Windows.Data.Binding("DisplayMode") { Source = question.Model, Converter = new LineItemTemplateConverter(), ConverterParameter = control });
            return lineItem;
        }

        

        /// <summary>
        /// Serializes the question behind element e into XML. e must not be null, and its
        /// DataContext must be the view model matching qt; a mismatch leaves the result empty
        /// rather than throwing. Size is only copied when e is itself a ContentControl. A Grid, as
        /// passed by SingleChoiceViewModel's preview command, is serialized with whatever MinWidth
        /// and MinHeight the model already holds.
        /// </summary>
        public static string GetQuestionData(FrameworkElement e, QuestionsType qt)
        {
            // Stays empty for any unhandled type.
            string xml = "";
            switch (qt)
            {
                case QuestionsType.SingleChoice:
                    ContentControl singleChoiceControl = e as ContentControl;
                    SingleChoiceViewModel singleChoiceViewModel = (e.DataContext as SingleChoiceViewModel);
                    if (singleChoiceViewModel != null)
                    {
                        SingleChoice singleChoice = singleChoiceViewModel.Model;
                        if (singleChoiceControl != null)
                        {
                            // MinWidth is a double, and the round trip through ToString and
                            // Int32.Parse only works for whole values. For example, 340.0 prints
                            // as "340" and parses to 340, while 340.5 prints with a decimal
                            // separator and Int32.Parse throws FormatException.
                            singleChoice.MinWidth = Int32.Parse(singleChoiceControl.MinWidth.ToString());
                            singleChoice.MinHeight = Int32.Parse(singleChoiceControl.MinHeight.ToString());
                            // Replaces the per-instance GUID set by CreateSingleChoice with the
                            // empty-GUID string, so the serialized question does not carry it.
                            singleChoice.GroupName = System.Guid.Empty.ToString();
                        }
                        xml = TeacherAssistant.CoursewareEditor.CommonUtils.XmlHelper.Serialize(singleChoice);
                    }
                    break;
                case QuestionsType.MultipleChoice:
                    ContentControl multipleChoiceControl = e as ContentControl;
                    MultipleChoiceViewModel multipleChoiceViewModel = (e.DataContext as MultipleChoiceViewModel);
                    if (multipleChoiceViewModel != null)
                    {
                        MultipleChoice multipleChoice = multipleChoiceViewModel.Model;
                        if (multipleChoiceControl != null)
                        {
                            multipleChoice.MinWidth = Int32.Parse(multipleChoiceControl.MinWidth.ToString());
                            multipleChoice.MinHeight = Int32.Parse(multipleChoiceControl.MinHeight.ToString());
                        }
                        xml = TeacherAssistant.CoursewareEditor.CommonUtils.XmlHelper.Serialize(multipleChoice);
                    }
                    break;
                case QuestionsType.FillBlanks:
                    // Fill-blanks takes no size from the element; only the model is serialized.
                    FillBlanksViewModel fillBlanksViewModel = (e.DataContext as FillBlanksViewModel);
                    if (fillBlanksViewModel != null)
                    {
                        FillBlanks fillBlanks = fillBlanksViewModel.Model;
                        xml = XmlHelper.Serialize(fillBlanks);
                    }
                    break;
                case QuestionsType.Judgement:
                    ContentControl judgementControl = e as ContentControl;
                    JudgementViewModel judgementViewModel = (e.DataContext as JudgementViewModel);
                    if (judgementViewModel != null)
                    {
                        Judgement judgement = judgementViewModel.Model;
                        if (judgementControl != null)
                        {
                            judgement.MinWidth = Int32.Parse(judgementControl.MinWidth.ToString());
                            judgement.MinHeight = Int32.Parse(judgementControl.MinHeight.ToString());
                            // Same GroupName reset as for single choice, undoing the name
                            // CreateJudgement assigned.
                            judgement.GroupName = System.Guid.Empty.ToString();
                        }
                        xml = TeacherAssistant.CoursewareEditor.CommonUtils.XmlHelper.Serialize(judgement);
                    }
                    
                    break;
                case QuestionsType.LineItem:
                    ContentControl lineItemControl = e as ContentControl;
                    LineItemViewModel lineItemViewModel = (e.DataContext as LineItemViewModel);
                    if (lineItemViewModel != null)
                    {
                        LineItem lineItem = lineItemViewModel.Model;
                        if (lineItemControl != null)
                        {
                            // Line-item, like multiple-choice, copies the minimum size but leaves
                            // any group name untouched.
                            lineItem.MinWidth = Int32.Parse(lineItemControl.MinWidth.ToString());
                            lineItem.MinHeight = Int32.Parse(lineItemControl.MinHeight.ToString());
                        }
                        xml = TeacherAssistant.CoursewareEditor.CommonUtils.XmlHelper.Serialize(lineItem);
                    }
                        break;
                default:
                    break;
            }
            // An empty string here means the type was unhandled or the DataContext did not hold
            // the matching view model.
            return xml;
        }
    }
}
