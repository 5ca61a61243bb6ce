using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib
{
    /// <summary>
    /// 一系列的动画--是一个组的概念，一个SeriesAnimations就代表着一个组的概念
    /// </summary>
    public class SeriesAnimations
    {
        #region field
        private List<AnimationBase> _animationList;
        private double _startTime;
        private double _endTime;
        #endregion

        #region properties
        /// <summary>
        /// 构成一系列的动画基类列表集合
        /// </summary>
        public List<AnimationBase> AnimationList
        {
            get { return _animationList; }
        }

        /// <summary>
        /// 一系列动画的起始时间（取一系列的动画中第一条动画效果的起始时间）
        /// </summary>
        public double StartTime
        {
            get { return _startTime; }
        }

        /// <summary>
        /// 一系列动画的结束时间（通过比较当前一系列的动画中持续时间最久的一条动画来决定）
        /// </summary>
        public double EndTime
        {
            get { return _endTime; }
        }
        #endregion

        #region constructor
        /// <summary>
        /// 一系列的动画构造函数
        /// </summary>
        public SeriesAnimations()
        {
            InitField();
        }
        #endregion

        #region method
        /// <summary>
        /// 设置时间（取一系列动画中的起始时间和终结时间）
        /// </summary>
        public void SetTime()
        {
            // The start time comes from the first animation, not the smallest start time. The end
            // time is the largest end time in the list. For example, spans 0–2 and 1–5
            // give start 0 and end 5. An empty list sets both values to 0.
            _startTime = 0;
            _endTime = 0;
            for (int index = 0; index < _animationList.Count; index++)
            {
                //取起始时间
                if (index == 0)
                {
                    _startTime = _animationList[index].StartTime;
                }

                //取终结时间
                if (_endTime < _animationList[index].EndTime)
                {
                    _endTime = _animationList[index].EndTime;
                }
            }
        }

        /// <summary>
        /// 初始化字段
        /// </summary>
        private void InitField()
        {
            _animationList = new List<AnimationBase>();
            _startTime = 0;
            _endTime = 0;
        }
        #endregion
    }
}
