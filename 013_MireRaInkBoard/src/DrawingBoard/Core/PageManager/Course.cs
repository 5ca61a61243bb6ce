using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using MireRa.Ink.Pen;

namespace MireRa.DrawingBoard.Core.PageManager
{
    /// <summary>
    /// 白板的全部页、当前页和书写状态（PropertyChanged.Fody 加上变更通知）
    /// </summary>
    public class Course : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 当前页换了：上一页，当前页
        /// </summary>
        public event Action<CourseBoard, CourseBoard> CurrentBoardChanged;

        public ObservableCollection<CourseBoard> BoardList { get; } = new ObservableCollection<CourseBoard>();

        public CourseBoard CurrentBoard { get; private set; }

        private int boardIndex;

        /// <summary>
        /// 当前页的页号，从 1 起；超出 BoardList 时没有当前页
        /// </summary>
        public int BoardIndex
        {
            get { return boardIndex; }
            set
            {
                boardIndex = value;
                CourseBoard last = CurrentBoard;
                CurrentBoard = value >= 1 && value <= BoardList.Count ? BoardList[value - 1] : null;
                if (last != CurrentBoard)
                {
                    CurrentBoardChanged?.Invoke(last, CurrentBoard);
                }
            }
        }

        /// <summary>
        /// 0 选择，1 画笔，2 板擦，3 移动
        /// </summary>
        public int EditingModeType { get; set; }

        /// <summary>
        /// 0 局部擦除，2 整笔擦除
        /// </summary>
        public int EraserType { get; set; }

        public PenModel PModel { get; } = new PenModel();
    }
}
