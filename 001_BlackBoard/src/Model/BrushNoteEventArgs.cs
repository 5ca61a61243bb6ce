using System;

namespace BlackBoard.Model
{
    /// <summary>
    /// 批注完成事件参数。
    /// </summary>
    public class BrushNoteEventArgs : EventArgs
    {
        public BrushNoteEventArgs(BrushNoteCloseType closeType, string fileName, int index, bool isAdd)
        {
            CloseType = closeType;
            FileName = fileName;
            Index = index;
            IsAdd = isAdd;
        }

        /// <summary>
        /// 关闭方式
        /// </summary>
        public BrushNoteCloseType CloseType { get; private set; }

        /// <summary>
        /// 保存的批注图片（Complete时），否则为空
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 两个画板都传-1
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// InvokeComplete的isAdd
        /// </summary>
        public bool IsAdd { get; private set; }
    }
}
