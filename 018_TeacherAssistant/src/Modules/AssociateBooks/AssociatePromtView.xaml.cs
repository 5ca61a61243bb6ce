/*
 * Shows a prompt page that displays either an error panel or an empty panel, chosen at
 * construction, and animates two cloud images once the view is loaded. One button opens
 * AssociateBookView as a dialog. The other reloads the teaching chapters into the user cache and,
 * if that returns data, publishes AssociateBookFreshEvent and restores the shell window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Core;
using TeacherAssistant.Modules.AssociateBooks;
using TeacherAssistant.Services;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.AssociateBooks
{
    /// <summary>
    ///     AssociatePromtView.xaml 的交互逻辑
    /// </summary>
    public partial class AssociatePromtView
    {
        public AssociatePromtView(bool showError)
        {
            InitializeComponent();

            // The animations start only after the view has loaded, and they keep running while the
            // view exists because they repeat forever.
            Loaded += StartStoryBoard;

            // Exactly one of the two pages is visible: true shows ErrorPage and false shows
            // EmptyPage.
            if (showError)
            {
                ErrorPage.Visibility = Visibility.Visible;
                EmptyPage.Visibility = Visibility.Collapsed;
            }
            else
            {
                ErrorPage.Visibility = Visibility.Collapsed;
                EmptyPage.Visibility = Visibility.Visible;
            }
        }

        private void btnAddBook_Click(object sender, RoutedEventArgs e)
        {
            AssociateBookView view = new AssociateBookView();
            MessageQueueManage.MessageQueue("JCZY-PC003");
            view.ShowDialog(null, true);
        }

        private void StartStoryBoard(object sender, RoutedEventArgs e)
        {
            ThicknessAnimation animH = new ThicknessAnimation();
            animH.From = new Thickness(0, 0, 0, 0);
            // The left cloud's left margin slides from 0 to 80 over 5 s, slides back over another
            // 5 s and repeats without end; the right cloud does the same on its right margin.
            animH.To = new Thickness(80, 0, 0, 0);
            animH.Duration = TimeSpan.FromSeconds(5);
            animH.AutoReverse = true;
            animH.RepeatBehavior = RepeatBehavior.Forever;

            ThicknessAnimation animH2 = new ThicknessAnimation();
            animH2.From = new Thickness(0, 0, 0, 0);
            animH2.To = new Thickness(0, 0, 80, 0);
            animH2.Duration = TimeSpan.FromSeconds(5);
            animH2.AutoReverse = true;
            animH2.RepeatBehavior = RepeatBehavior.Forever;

            leftCloud.BeginAnimation(MarginProperty, animH);
            rightCloud.BeginAnimation(MarginProperty, animH2);

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //判断缓存是不是空
            UserManager.Instance.UserCacheData.ChapterDict = UserManager.Instance.GetAllTeachingChapter(App.User);
            // The cached dictionary is replaced even when the call returns null; only a non-null
            // result publishes the refresh event with argument 0 and restores the shell.
            if (UserManager.Instance.UserCacheData.ChapterDict != null)
            {
                App.GetEvent<AssociateBookFreshEvent>().Publish(0);
                App.Shell.Restore();
            }

        }



    }
}
