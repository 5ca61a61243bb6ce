/*
 * Chooses a data template for student rows: finished students get WorkComplex and unfinished ones
 * get WorkUnComplex, both supplied through properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Models.OnlineTest;

namespace TeacherAssistant.Modules.OnlineTest.CheckCompleteModule
{
    /// <summary>
    /// 根据未完成状态的学生
    /// </summary>
    public class StudentAnalysisSelector : DataTemplateSelector
    {
        private DataTemplate workComplex;
        private DataTemplate workUnComplex;

        public DataTemplate WorkComplex
        {
            get { return workComplex; }
            set { workComplex = value; }
        }

        public DataTemplate WorkUnComplex
        {
            get { return workUnComplex; }
            set { workUnComplex = value; }
        }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            ContentPresenter presenter = container as ContentPresenter;
            // A presenter already showing either template keeps it, so a later change to
            // IsFinished does not swap the template.
            if (presenter.ContentTemplate != null)
            {
                if (presenter.ContentTemplate.Equals(WorkComplex) || presenter.ContentTemplate.Equals(WorkUnComplex))
                {
                    return presenter.ContentTemplate; //如果已经是WorkComplex或WorkUnComplex了就直接返回该template
                }
            }

            // The container must be a ContentPresenter and the item a StudentAnalysis, since both
            // casts are used directly without checks.
            StudentAnalysis stu = item as StudentAnalysis;
            if (stu.IsFinished)
            {
                return WorkComplex;
            }
            else
            {
                return WorkUnComplex;
            }
        }
    }

}
