/*
 * Keeps a list of score points together with a total and an unrated flag, both recomputed from
 * scratch whenever any item's Current changes. The IEditableObject methods forward each call to
 * every item, so one BeginEdit, EndEdit or CancelEdit applies to the whole group.
 */
namespace TeacherAssistant.Marking.Model
{
    #region Using Directivies

    using System.Collections.ObjectModel;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// 得分点列表。
    /// </summary>
    public sealed class ScorePointCollection : NotifyObservableCollection<ScorePoint>, IEditableObject
    {
        #region Fields

        private bool isUnRated;
        private double? totalScore;

        #endregion

        #region Properties

        /// <summary>
        /// 获取一个值，该值指示是否未评分。
        /// </summary>
        public bool IsUnrated { get { return isUnRated; } private set { if (isUnRated == value) return; isUnRated = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsUnrated))); } }

        /// <summary>
        /// 获取总分。
        /// </summary>
        public double? TotalScore { get { return totalScore; } private set { if (TotalScore == value) return; totalScore = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(TotalScore))); } }

        #endregion

        #region Public Methods

        /// <summary>
        /// 当集合中的项的属性改变时触发。
        /// </summary>
        /// <param name="sender"><see cref="ScorePoint"/>。</param>
        /// <param name="e">事件参数。</param>
        protected override void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other item property leave IsUnrated and TotalScore as they were.
            if (e.PropertyName == nameof(ScorePoint.Current))
            {
                // count tallies points with no score and sum adds the scored ones, so an unscored
                // point contributes nothing to the sum.
                int count = 0;
                double sum = 0;
                foreach (var item in Items)
                {
                    if (item.Current.HasValue)
                        sum += item.Current.Value;
                    else
                        ++count;
                }
                // The list is unrated only when every point is unscored. For example, Current
                // values 2, null and 3.5 give count 1 of 3 and sum 5.5, so IsUnrated becomes false
                // and TotalScore 5.5. Three nulls give count 3, so TotalScore becomes null.
                if (count == Count)
                {
                    IsUnrated = true;
                    TotalScore = null;
                }
                else
                {
                    IsUnrated = false;
                    TotalScore = sum;
                }
            }
        }

        #endregion

        #region IEditableObject

        /// <summary>
        /// 开始编辑对象。
        /// </summary>
        public void BeginEdit()
        {
            foreach (var item in this.Items)
                item.BeginEdit();
        }

        /// <summary>
        /// 取消编辑状态。
        /// </summary>
        /// <remarks>
        /// 当用户取消编辑状态时，会调用此方法。
        /// </remarks>
        public void CancelEdit()
        {
            // Each item's restore raises its own Current change, so the totals are recomputed once
            // per restored item and match the snapshots after the last one.
            foreach (var item in this.Items)
                item.CancelEdit();
        }

        /// <summary>
        /// 结束编辑状态。
        /// </summary>
        /// <remarks>
        /// 此方法将应用挂起的更改，并将对象的编辑状态更改为 <see langword="false"/>。
        /// </remarks>
        public void EndEdit()
        {
            foreach (var item in this.Items)
                item.EndEdit();
        }

        #endregion
    }
}
