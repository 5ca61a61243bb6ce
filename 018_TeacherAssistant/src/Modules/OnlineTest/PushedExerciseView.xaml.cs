/*
 * Shows pushed exercises with their answers, using a PushedExerciseViewModel it creates itself as
 * its DataContext. It follows tbkResolution's DataContext: a value of 1 turns wide mode on and any
 * other value turns it off, and the flag is copied onto each PushedCheck in the model's CheckList.
 * Choosing a ListBox item switches the model's Type and reruns its query.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TeacherAssistant.Models.OnlineTest;

using Quanevel.Common.Business;
using Quanevel.Common.Utility;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 已推送练习（答案）
    /// </summary>
    public partial class PushedExerciseView : TUserControl
    {
        PushedExerciseViewModel Model;

        public bool IsWide
        {
            get { return isWide; }
        }

        private bool isWide = false;

        public PushedExerciseView()
        {
            InitializeComponent();

            Model = new PushedExerciseViewModel();

            base.DataContext = Model;

            tbkResolution.DataContextChanged += new DependencyPropertyChangedEventHandler(tbkResolution_DataContextChanged);
            // Applies the current value once, since the handler only runs on later changes.
            ChangeResolution(tbkResolution.DataContext);
        }

        void tbkResolution_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                ChangeResolution(e.NewValue);
            }
            catch (Exception exc)
            {
                Quanevel.Common.Utility.Logger.Log.Error("切换分辨率出错", exc);
            }
        }

        void ChangeResolution(object o)
        {
            // A null DataContext converts to 0, giving narrow mode.
            int i = Convert.ToInt32(o);
            if (i == 1)
                isWide = true;
            else
                isWide = false;

            if (Model != null && Model.CheckList != null && Model.CheckList.Count > 0)
            {
                foreach (PushedCheck o1 in Model.CheckList)
                {
                    o1.IsWide = isWide;
                }
            }
        }

        /// <summary>
        /// 切换练习类型（自主训练、作业）
        /// </summary>
        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each item must be a ListBoxItem whose Tag holds an integer.
            int type = int.Parse(((ListBoxItem)((ListBox)sender).SelectedItem).Tag.ToString());
            // Reselecting the current type does not query again.
            if (Model != null && Model.Type != type)
            {
                Model.Type = type;
                Model.QueryData();
            }
        }
    }
}
