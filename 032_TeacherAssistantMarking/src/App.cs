/*
 * Resolves the launch argument before any window opens and links navigation to the main and answer
 * windows. The static constructor parses the first command-line argument. When OnStartup gets two
 * or more arguments, it takes the first as the launch type and rebuilds the argument from
 * URL-encoded JSON in the second. With no argument the process shows an error and exits.
 * App.Argument and App.ArgType then drive MainWindow's sizing and ownership.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using MireRa.Logger;
using TeacherAssistant.Marking.Model;
using System.Web;

namespace TeacherAssistant.Marking
{
    internal sealed partial class App : Application
    {
        /// <summary>
        /// Marked obsolete as an error, so any reference fails to compile, and the getter throws if
        /// it is reached anyway.
        /// </summary>
        [Obsolete( "IsSpying", true )]
        public new bool IsSpying => throw new InvalidOperationException();

        /// <summary>
        /// Forwards to Argument.Current, so this property and the value the services read are one
        /// shared slot.
        /// </summary>
        public static Argument Argument { get => Argument.Current; set => Argument.Current = value; }

        public static string ArgType { get; set; }

        static App()
        {
            // Index 1 skips the executable path; when there is no argument, null goes to
            // FromCommandLine.
            Argument = Argument.FromCommandLine(Environment.GetCommandLineArgs().ElementAtOrDefault(1));
        }

        public App()
        {
            InitializeComponent();

            Directory.SetCurrentDirectory( AppDomain.CurrentDomain.BaseDirectory );
        }

        protected override void OnStartup( StartupEventArgs e )
        {
            // Launch type 0 is the default, and the single-argument path keeps it.
            ArgType = "0";
            if (e.Args.Length > 1)
            {
                if (!string.IsNullOrEmpty(e.Args[0].ToString()))
                {
                    ArgType = e.Args[0].ToString();
                    try
                    {
                        ArgsModel argsModel = JsonConvert.DeserializeObject<ArgsModel>(HttpUtility.UrlDecode(e.Args[1]));
                        // Going through BuildCommandLine and FromCommandLine yields an argument
                        // like one passed in compressed form; the JSON carries no window handle,
                        // so HWnd is zero.
                        Argument = Argument.FromCommandLine(Argument.BuildCommandLine(IntPtr.Zero, argsModel.Source, argsModel.ExamID, argsModel.OrgaID, argsModel.PersonID, argsModel.PlatformCode));
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }
                if (Argument == null)
                {
                    MessageBox.Show("参数错误，请稍后重试...".PadRight(64), "错误 - " + "阅卷", MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(0);
                }
                Log.Info("人人通启动参数：" + HttpUtility.UrlDecode(e.Args[1]));
            }
            else
            {
                if (Argument == null)
                {
                    MessageBox.Show("参数错误，请稍后重试...".PadRight(64), "错误 - " + "阅卷", MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(0);
                }
                Log.Info("教学助手启动参数：" + e.Args.FirstOrDefault());
            }
            base.OnStartup( e );
        }

        protected override void OnNavigating( NavigatingCancelEventArgs e )
        {
            MainWindow?.Activate();
            base.OnNavigating( e );
        }

        protected override void OnNavigated( NavigationEventArgs e )
        {
            // The back stack is cleared and the answer window hidden only when a DetailPage
            // arrives in a NavigationWindow.
            if (e.Content is View.DetailPage)
            {
                if (e.Navigator is NavigationWindow wnd)
                {
                    wnd.ClearStack();
                    TeacherAssistant.Marking.MainWindow.AnswerView.HideWindow(true);
                }
            }

            base.OnNavigated( e );
        }
    }
}
