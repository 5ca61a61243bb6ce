// Stand-in for AxShockwaveFlashObjects.AxShockwaveFlash (Flash ActiveX host): a plain Windows Forms
// control that keeps the movie, frame and zoom state; it renders nothing.
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : Control
    {
        private int currentFrame;
        private bool playing;

        public string Movie { get; set; }

        public int TotalFrames { get; set; }

        public bool Playing
        {
            get { return playing; }
        }

        public void LoadMovie(int layer, string url)
        {
            Movie = url;
            currentFrame = 0;
            playing = false;
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Rewind()
        {
            currentFrame = 0;
        }

        public void Back()
        {
            if (currentFrame > 0) currentFrame--;
        }

        public void Forward()
        {
            if (currentFrame < TotalFrames) currentFrame++;
        }

        public void GotoFrame(int frameNum)
        {
            currentFrame = frameNum;
        }

        public int CurrentFrame()
        {
            return currentFrame;
        }

        public void Zoom(int factor)
        {
        }
    }
}
