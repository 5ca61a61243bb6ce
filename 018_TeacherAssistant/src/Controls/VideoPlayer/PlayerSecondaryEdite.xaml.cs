/*
 * Hosts a media player in a window, optionally in cut mode. The constructor records the path and
 * the cut flag and sets the edit and share buttons. InitData later creates the player through the
 * preview control and hooks its cut-success and cut-error events. A successful cut closes the
 * window. Closing unhooks the events and stops and disposes the inner player, and Closed then
 * raises CutNotify if the player reports a cut. playerTitle and isFromPreView must be set before
 * InitData to take effect.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Controls.VideoPlayer
{
    public partial class PlayerSecondaryEdite
    {
        private Storyboard erroSb;
        private string pathNow;
        private bool canCutNow;
        public string playerTitle;

        /// <summary>
        /// Raised from Closed only when the player's isCut is true.
        /// </summary>
        public event Action CutNotify;

        public bool isFromPreView = false;
        public Quanevel.Common.Controls.VideoPlayer.PlayerNew playerNew = null;

        public PlayerSecondaryEdite(string path, bool canCut = false)
        {
            InitializeComponent();
            // FindResource throws if the key is missing. For a resource that is not a storyboard,
            // the as cast leaves erroSb null, which the error handler checks.
            erroSb = FindResource("CutErroStoryboard") as Storyboard;
            pathNow = path;
            canCutNow = canCut;
            // Edit and share work only outside cut mode; in cut mode the overlays are shown
            // instead.
            btnedit.IsEnabled = btnshare.IsEnabled = !canCut;
            btneditIsEditting.Visibility = btnshareIsEditting.Visibility = !canCut ? Visibility.Collapsed : Visibility.Visible;
            Closing -= PlayerSecondaryEdite_Closing;
            Closing += PlayerSecondaryEdite_Closing;
            Closed -= PlayerSecondaryEdite_Closed;
            Closed += PlayerSecondaryEdite_Closed;
        }

        private void PlayerSecondaryEdite_Closed(object sender, EventArgs e)
        {
            if (playerNew != null && playerNew.isCut)
            {
                if (CutNotify != null) CutNotify();
            }
        }

        public override void InitData()
        {
            tbusy.IsBusy = true;
            initPlayer(pathNow, canCutNow);
            // initPlayer must have produced a player here, or this line throws.
            playerNew.Title = playerTitle;
            tbusy.IsBusy = false;
        }

        private void PlayerSecondaryEdite_Closing(object sender, CancelEventArgs e)
        {
            // Handlers are removed before the player is disposed, so a later cut event does not
            // call back into this window.
            if (playerNew != null && playerNew.sPlayer != null)
            {
                playerNew.CutOkHandler -= playerNew_CutOkHandler;
                playerNew.CutErroHandle -= playerNew_CutErroHandle;
                playerNew.sPlayer.Stop();
                playerNew.sPlayer.Dispose();
            }
            GC.Collect();
            GC.Collect(2);
            GC.Collect(3);
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        public void initPlayer(string path, bool canCut)
        {
            // When opened from a preview, the player is always created with cutting enabled, and
            // the buttons are recomputed from canCut.
            if (!isFromPreView)
            {
                playerNew = previewControl.InitMediaPlayer(path, canCut);
            }
            else
            {
                playerNew = previewControl.InitMediaPlayer(path, true);
                btnedit.IsEnabled = btnshare.IsEnabled = !canCut;
                btneditIsEditting.Visibility = btnshareIsEditting.Visibility = !canCut ? Visibility.Collapsed : Visibility.Visible;
            }
            if (playerNew != null)
            {
                // Removing and then adding keeps one subscription each, even if initPlayer runs
                // more than once.
                playerNew.CutOkHandler -= playerNew_CutOkHandler;
                playerNew.CutErroHandle -= playerNew_CutErroHandle;
                playerNew.CutOkHandler += playerNew_CutOkHandler;
                playerNew.CutErroHandle += playerNew_CutErroHandle;
            }
        }

        private void playerNew_CutErroHandle(object sender, EventArgs e)
        {
            // sender is expected to be a boxed bool. The storyboard plays only when it is true,
            // and a non-bool sender makes the cast throw.
            if ((bool)sender)
            {
                if (erroSb != null) erroSb.Begin();
            }
        }

        private void playerNew_CutOkHandler(object sender, EventArgs e)
        {
            // Closing here runs Closing and then Closed, which raises CutNotify when the player
            // reports a cut.
            Close();
        }

        private void Btnshare_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC058");
        }

        private void Btnedit_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC059");
        }
    }
}
