using System;
using System.Windows.Forms;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    /// <summary>
    /// Windows Forms panel holding the Flash ActiveX player that FlashDisplayer hosts.
    /// InitSuccess is false when the ActiveX control could not be created (Flash not installed).
    /// </summary>
    public class FlashPlayer : UserControl
    {
        private AdobeFlashPlayer player;

        public FlashPlayer()
        {
            try
            {
                player = new AdobeFlashPlayer();
                player.Dock = DockStyle.Fill;
                Controls.Add(player);
                InitSuccess = true;
            }
            catch (Exception ex)
            {
                Log.Info("flash加载失败:" + ex.Message);
                InitSuccess = false;
            }
        }

        public bool InitSuccess { get; private set; }

        public int TotalFrameNum
        {
            get { return player.TotalFrames; }
        }

        public int CurrentFrameNum
        {
            get { return player.CurrentFrame(); }
            set { player.GotoFrame(value); }
        }

        public void LoadMovie(string source, bool play)
        {
            player.LoadMovie(0, source);
            if (play)
            {
                player.Play();
            }
        }

        public void Play()
        {
            player.Play();
        }

        public void Stop()
        {
            player.Stop();
        }

        public void RePlay()
        {
            player.Rewind();
            player.Play();
        }

        public void GotoForward()
        {
            player.Forward();
        }

        public void GotoBackward()
        {
            player.Back();
        }

        public void ZoomOut(int rate)
        {
            player.Zoom(rate);
        }

        public void Clear()
        {
            if (player != null)
            {
                player.Stop();
                Controls.Remove(player);
                player.Dispose();
            }
        }
    }
}
