/*
 * Backs the completion statistics panel. The view model creates its own view and binds it to
 * itself. QueryData splits a record's students into those who joined and those who did not. The
 * counts feed the two percentage properties, and both lists go to ImageByIdUtility for avatars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quanevel.Common.Business.ViewModel;
using System.Windows.Controls;
using System.Windows;
using TeacherAssistant.Models.PreLearning;
using System.Linq.Expressions;
using TeacherAssistant.Core.Utility;

namespace TeacherAssistant.Modules.PreLearning.PreviewLearningModule
{
    /// <summary>
    /// 完成度统计 界面
    /// </summary>
    public partial class LearningCompletionView : UserControl
    {
        public LearningCompletionView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// 完成度统计 vm
    /// </summary>
    public class LearningCompletionVM : ViewModelBase
    {
        public LearningCompletionView View { get; private set; }

        /// <summary>
        /// The view is created here with its DataContext set to this instance, so its bindings
        /// resolve against these properties.
        /// </summary>
        public LearningCompletionVM()
        {
            View = new LearningCompletionView();
            View.DataContext = this;
        }

        private int _completNum;
        /// <summary>
        /// 已完成人数
        /// </summary>
        public int CompletNum
        {
            get { return _completNum; }
            set { _completNum = value; this.RaisePropertyChanged(r => r.CompletNum); }
        }

        /// <summary>
        /// 完成比例
        /// </summary>
        public double ComPercent
        {
            get
            {
                // This is worked out from the two counts on each read and never stored. For
                // example, 2 completed and 1 not gives 2/3*100 = 66.666…, which rounds to 66.67.
                double percent = ((double)CompletNum / (double)(CompletNum + UnCompletNum)) * 100;
                return Math.Round(percent, 2);
            }
        }

        private int _unCompletNum;
        /// <summary>
        /// 未完成人数
        /// </summary>
        public int UnCompletNum
        {
            get { return _unCompletNum; }
            set { _unCompletNum = value; this.RaisePropertyChanged(r => r.UnCompletNum); }
        }

        /// <summary>
        /// 未完成比例
        /// </summary>
        public double UnComPercent
        {
            get
            {
                // Uses the same formula as ComPercent applied to the other count; with the same 2
                // and 1 it gives 33.33.
                double percent = ((double)UnCompletNum / (double)(CompletNum + UnCompletNum)) * 100;
                return Math.Round(percent, 2);
            }
        }

        private List<IImamge> _completList;
        /// <summary>
        /// 已完成列表
        /// </summary>
        public List<IImamge> CompletList
        {
            get { return _completList; }
            set { _completList = value; this.RaisePropertyChanged(r => r.CompletList); }
        }

        private List<IImamge> _unCompletList;
        /// <summary>
        /// 未完成列表
        /// </summary>
        public List<IImamge> UnCompletList
        {
            get { return _unCompletList; }
            set { _unCompletList = value; this.RaisePropertyChanged(r => r.UnCompletList); }
        }


        /// <summary>
        /// 查询数据
        /// </summary>
        public void QueryData(TeacherAssistant.Models.PreLearning.PLearning model)
        {
            // If the model or either list is null, nothing is set, so values from an earlier query
            // stay in place.
            if (model != null && model.StudentList != null && model.JoinList != null)
            {
                // A student counts as completed when their StudentId appears among the JoinList
                // UserIds. For example, joins A and B against students A and C give completed [A]
                // and uncompleted [C]. A repeated UserId has no further effect.
                var IDList = new List<string>();
                var completedList = new List<Student>();
                var uncompletedList = new List<Student>();
                if (model.JoinList.Count > 0)
                {
                    foreach (var item in model.JoinList)
                    {
                        IDList.Add(item.UserId);
                    }
                }
                if (model.StudentList.Count > 0)
                {
                    foreach (var item in model.StudentList)
                    {
                        if (IDList.Contains(item.StudentId))
                            completedList.Add(item);
                        else
                            uncompletedList.Add(item);
                    }
                }
                // The lists are converted to IImamge so the avatar utility can take them, and the
                // counts are read from the converted lists.
                this.CompletList = completedList.ToList<IImamge>();
                this.CompletNum = this.CompletList.Count;
                this.UnCompletList = uncompletedList.ToList<IImamge>();
                this.UnCompletNum = this.UnCompletList.Count;

                // Avatars are requested only after both lists have been assigned.
                ImageByIdUtility.GetImageByList(this.CompletList); //用户头像
                ImageByIdUtility.GetImageByList(this.UnCompletList); //用户头像
            }
        }
    }
}
