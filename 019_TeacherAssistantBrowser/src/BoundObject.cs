namespace TeacherAssistant.Browser
{
    /// <summary>
    /// 注册给页面的对象（页面中名为 bounds）
    /// </summary>
    public class BoundObject
    {
    }

    /// <summary>
    /// 页面通过 bounds 调用的方法，转给所在窗口
    /// </summary>
    public class BoundObjectHost<TBound, TWindow> where TBound : BoundObject where TWindow : WinformBroswerWindowNew
    {
        public TBound Bound { get; }
        public TWindow Window { get; }

        public BoundObjectHost(TBound bound, TWindow window)
        {
            Bound = bound;
            Window = window;
        }

        /// <summary>
        /// 页面结束，返回主程序
        /// </summary>
        public void ReturnMain(int status)
        {
            Window.ReturnMain(status);
        }

        /// <summary>
        /// 页面选好试卷，返回试卷信息
        /// </summary>
        public void ReturnPaperInfo(string paperId, int ExerciseCount)
        {
            Window.ReturnPaperInfo(paperId, ExerciseCount);
        }
    }
}
