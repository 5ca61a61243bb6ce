using System.ComponentModel;
using System.Windows;

namespace PreBookRecorder
{
    /// <summary>
    /// Layout of ScreenRecordWindow: the record frame and where its tool panel sits.
    /// </summary>
    public class ScreenRecordWindowModel : INotifyPropertyChanged
    {
        public static readonly ScreenRecordWindowModel Instance = new ScreenRecordWindowModel();

        /// <summary>
        /// Width of the red frame drawn round the record area; the captured area lies inside it.
        /// </summary>
        public int RectThickness { get { return 2; } }

        private int recordLeft, recordTop, recordWidth, recordHeight, rowOfToolPanel = 1;
        private Thickness borderMargin;
        private Visibility isShow = Visibility.Collapsed;
        private VerticalAlignment vAlignmentOrientation = VerticalAlignment.Bottom;

        public int RecordLeft { get { return recordLeft; } set { recordLeft = value; Notify("RecordLeft"); } }
        public int RecordTop { get { return recordTop; } set { recordTop = value; Notify("RecordTop"); } }
        public int RecordWidth { get { return recordWidth; } set { recordWidth = value; Notify("RecordWidth"); } }
        public int RecordHeight { get { return recordHeight; } set { recordHeight = value; Notify("RecordHeight"); } }
        /// <summary>
        /// 0: above the record area, 1: inside it, 2: below it.
        /// </summary>
        public int RowOfToolPanel { get { return rowOfToolPanel; } set { rowOfToolPanel = value; Notify("RowOfToolPanel"); } }
        public Thickness BorderMargin { get { return borderMargin; } set { borderMargin = value; Notify("BorderMargin"); } }
        public Visibility IsShow { get { return isShow; } set { isShow = value; Notify("IsShow"); } }
        public VerticalAlignment VAlignmentOrientation { get { return vAlignmentOrientation; } set { vAlignmentOrientation = value; Notify("VAlignmentOrientation"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
