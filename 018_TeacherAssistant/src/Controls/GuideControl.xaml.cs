/*
 * Shows a full-screen usage guide made of thirteen panels, G1 to G13, each backed by one of
 * thirteen images whose pack URIs are chosen for a 1200 or 980 layout width. The constructor and
 * every size change rebuild all image sources, and the buttons switch which single panel is
 * visible. A panel value of "0", or the acknowledge button, plays the EasyOut storyboard. When
 * that storyboard completes, activity settings are refreshed in work handed to
 * AsyncHelper.DoAsync, a sign-up dialog may be queued on the dispatcher, and the first-login flag
 * is cleared. Each time the control becomes visible it fades in over one second.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TeacherAssistant.Modules.Activity;
using TeacherAssistant.Modules.Login;
using TeacherAssistant.Services;
using TeacherAssistant.Core;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Core.Utility;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Controls
{
    public partial class GuideControl : UserControl
    {

        /// <summary>
        /// Format string for image URIs: {0} takes the layout width held in type and {1} the image
        /// number, so type "980" and image 4 give the resource under GuideControl/980/4.png.
        /// </summary>
        private String path = "pack://application:,,,/TeacherAssistant;Component/Images/GuideControl/{0}/{1}.png";
        /// <summary>
        /// Current layout width folder, either "1200" or "980"; it is set from App.IsWide at
        /// construction and from ActualWidth on every resize.
        /// </summary>
        String type = "1200";

        private Storyboard sb = null;/// 动画
        /// <summary>
        /// A value of 1 means the exit animation may start and 0 means it is running; sb_start
        /// clears it and sb_Completed restores it, so repeated clicks during the fade do not
        /// restart the storyboard.
        /// </summary>
        private int animationLock = 1;///防止快速双击掉下去

        public GuideControl()
        {
            InitializeComponent();
            if (App.IsWide)
            {
                type = "1200";
            }
            else
            {
                type = "980";
            }
            // Loads the images with the width chosen above; the SizeChanged handler may switch
            // them again once layout gives the control its real size.
            initImage();
            // Removing each handler before adding it keeps exactly one subscription of each.
            this.IsVisibleChanged -= UserControl_IsVisibleChanged;
            this.IsVisibleChanged += UserControl_IsVisibleChanged;
            this.SizeChanged -= GuideControl_SizeChanged;
            this.SizeChanged += GuideControl_SizeChanged;
            // Scales the XAML-declared size by the application-wide App.Rate factor.
            this.Width *= App.Rate;
            this.Height *= App.Rate;
        }

        private void GuideControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The 1000 pixel threshold picks the image set: an ActualWidth of 1024 selects "1200"
            // and 960 selects "980". All thirteen sources are rebuilt on each size change, even
            // when type stays the same.
            if (this.ActualWidth > 1000)
            {
                type = "1200";
            }
            else
            {
                type = "980";
            }
            initImage();
        }

        private void initImage()
        {
            Image1.Source = new BitmapImage(new Uri(String.Format(path, type, "1"), UriKind.Absolute));
            Image2.Source = new BitmapImage(new Uri(String.Format(path, type, "2"), UriKind.Absolute));
            Image3.Source = new BitmapImage(new Uri(String.Format(path, type, "3"), UriKind.Absolute));
            Image4.Source = new BitmapImage(new Uri(String.Format(path, type, "4"), UriKind.Absolute));
            Image5.Source = new BitmapImage(new Uri(String.Format(path, type, "5"), UriKind.Absolute));
            Image6.Source = new BitmapImage(new Uri(String.Format(path, type, "6"), UriKind.Absolute));
            Image7.Source = new BitmapImage(new Uri(String.Format(path, type, "7"), UriKind.Absolute));
            Image8.Source = new BitmapImage(new Uri(String.Format(path, type, "8"), UriKind.Absolute));
            Image9.Source = new BitmapImage(new Uri(String.Format(path, type, "9"), UriKind.Absolute));
            Image10.Source = new BitmapImage(new Uri(String.Format(path, type, "10"), UriKind.Absolute));
            Image11.Source = new BitmapImage(new Uri(String.Format(path, type, "11"), UriKind.Absolute));
            Image12.Source = new BitmapImage(new Uri(String.Format(path, type, "12"), UriKind.Absolute));
            Image13.Source = new BitmapImage(new Uri(String.Format(path, type, "13"), UriKind.Absolute));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The panel number arrives as text in the button's CommandParameter.
            var str = (sender as Button).CommandParameter.ToString();
            if (str == "5")
            {
                // Panel 5 is shown only when the user's PlatformResTag holds something other than
                // "0"; when it is "0" or null, the request is redirected to panel 6.
                str = App.User.PlatformResTag == "0" || App.User.PlatformResTag == null ? "6" : str;
            }
            SetOneVisible(str);
            // Panel "0" means the guide is finished: SetOneVisible has already collapsed every
            // panel, and the exit animation starts.
            if (str == "0")
            {
                sb_start();
            }
        }

        private void IKnow_Click(object sender, RoutedEventArgs e)
        {
            sb_start();
        }

        private void sb_start()
        {
            // EasyOut must exist in this control's Resources as a Storyboard; the remove-then-add
            // keeps a single Completed subscription however often this runs.
            sb = this.Resources["EasyOut"] as Storyboard;
            sb.Completed -= sb_Completed;
            sb.Completed += sb_Completed;
            if (animationLock == 1)
            {
                animationLock = 0;

                // Begun on this control: EasyOut names no target, it fades and collapses the guide.
                sb.Begin(this);
            }
        }

        private void sb_Completed(object sender, EventArgs e)
        {
            // Activity state is resolved in the work passed to AsyncHelper.DoAsync. When
            // activities are enabled, the info is fetched through UserManager; otherwise the
            // popup, validity and apply flags are reset to "0", "0" and "-1", so the check below
            // cannot open the dialog.
            AsyncHelper.DoAsync(x =>
            {
                if (CustomConfiguration.IsHaveActivity == "1")
                {
                    UserManager.Instance.GetClientActivityInfo();
                }
                else
                {
                    CustomConfiguration.IsPopupBaomingWindow = "0";
                    CustomConfiguration.ActivityIsValid = "0";
                    CustomConfiguration.IsApplyActivity = "-1";
                }
                // The sign-up dialog opens only when the apply flag is "0", the popup flag is "1"
                // and the app is online. It is created through Application.Current.Dispatcher with
                // BeginInvoke, which queues it for the UI thread.
                if (CustomConfiguration.IsApplyActivity == "0" && CustomConfiguration.IsPopupBaomingWindow == "1" && App.IsOnline)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => new EntrySignUpWindow(false).ShowDialog(null, true)));
                }
            }, null);

            // Re-arms sb_start and marks the first-login guide as shown; these lines run right
            // after the work above is handed off, without waiting for it.
            animationLock = 1;
            App.IsLoginFirst = false;

        }

        private void SetAllCollapsed()
        {
            G1.Visibility = System.Windows.Visibility.Collapsed;
            G2.Visibility = System.Windows.Visibility.Collapsed;
            G3.Visibility = System.Windows.Visibility.Collapsed;
            G4.Visibility = System.Windows.Visibility.Collapsed;
            G5.Visibility = System.Windows.Visibility.Collapsed;
            G6.Visibility = System.Windows.Visibility.Collapsed;
            G7.Visibility = System.Windows.Visibility.Collapsed;
            G8.Visibility = System.Windows.Visibility.Collapsed;
            G9.Visibility = System.Windows.Visibility.Collapsed;
            G10.Visibility = System.Windows.Visibility.Collapsed;
            G11.Visibility = System.Windows.Visibility.Collapsed;
            G12.Visibility = System.Windows.Visibility.Collapsed;
            G13.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 0-13
        /// </summary>
        /// <param name="num"></param>
        private void SetOneVisible(String num)
        {
            // Every panel is collapsed first, so at most one is visible afterward. "0" leaves all
            // of them collapsed, and "1" or any unlisted value falls to default and shows G1.
            SetAllCollapsed();
            switch (num)
            {
                case "0":
                    break;
                case "2":
                    G2.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "3":
                    G3.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "4":
                    G4.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "5":
                    G5.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "6":
                    G6.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "7":
                    G7.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "8":
                    G8.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "9":
                    G9.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "10":
                    G10.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "11":
                    G11.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "12":
                    G12.Visibility = System.Windows.Visibility.Visible;
                    break;
                case "13":
                    G13.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    G1.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Fades the whole control from transparent to opaque over one second every time it
                // becomes visible; hiding starts no animation here.
                var ShowAnimation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(1)));
                this.BeginAnimation(UserControl.OpacityProperty, ShowAnimation);
            }
        }
    }
}
