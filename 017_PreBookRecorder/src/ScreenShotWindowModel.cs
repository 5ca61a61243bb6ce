namespace PreBookRecorder
{
    /// <summary>
    /// The area last taken in ScreenShotWindow, in WPF units.
    /// </summary>
    public class ScreenShotWindowModel
    {
        public static readonly ScreenShotWindowModel Instance = new ScreenShotWindowModel();

        public double ShotLeft { get; set; }
        public double ShotTop { get; set; }
        public double ShotWidth { get; set; }
        public double ShotHeight { get; set; }
    }
}
