namespace Quanevel.Common.NetTaskCore
{
    /// <summary>
    /// One byte range of the file: from InitialStartPosition up to EndPosition (exclusive);
    /// StartPosition is where the next byte goes.
    /// </summary>
    public class Segment
    {
        public int Index { get; set; }

        public long InitialStartPosition { get; set; }

        public long StartPosition { get; set; }

        public long EndPosition { get; set; }

        public long Transfered
        {
            get { return StartPosition - InitialStartPosition; }
        }

        public long TotalToTransfer
        {
            get { return EndPosition - InitialStartPosition; }
        }

        public long MissingTransfer
        {
            get { return EndPosition - StartPosition; }
        }
    }
}
