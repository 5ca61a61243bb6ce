/*
 * Main navigation window, sized and owned from the launch argument and paired with a companion
 * AnswerWindow held in a static field. The constructor sizes the window by App.ArgType. It then
 * shows the answer window and hooks events so that window follows minimising and stays topmost
 * only while this window is active. Eight class-bound routed commands all run through OnExecuted,
 * which handles the log-copy overlay, minimise, the maximise toggle, closing both windows and full
 * screen. Full screen is a read-only dependency property whose change callback swaps window style
 * and state.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using Macroresolute.Windows.Controls;
using MireRa;
using MireRa.Interop;
using MireRa.Logger;
using MireRa.Windows;
using System.IO.Compression;
using Newtonsoft.Json;
using TeacherAssistant.Marking.View;
using System.ComponentModel;

namespace TeacherAssistant.Marking
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    internal sealed partial class MainWindow : NavigationWindow
    {
        public static readonly RoutedCommand DevTools;
        public static readonly RoutedCommand Minimize;
        public static readonly RoutedCommand Maximize;
        public static readonly RoutedCommand Closable;

        /// <summary>
        /// These are separate command objects that OnExecuted routes to the same branches as
        /// Minimize, Maximize and Closable.
        /// </summary>
        public static readonly RoutedCommand MinimizeForRRT;
        public static readonly RoutedCommand MaximizeForRRT;
        public static readonly RoutedCommand CloseForRRT;

        public static readonly RoutedCommand FullScreen;

        /// <summary>
        /// The key stays private, so only this class can change IsFullScreen; outside code can only
        /// read the public property.
        /// </summary>
        private static readonly DependencyPropertyKey IsFullScreenPropertyKey;
        public static readonly DependencyProperty IsFullScreenProperty;
        /// <summary>
        /// Set by InitializeWindow: true for launch type 0 or any unlisted type, false for types 1
        /// to 3.
        /// </summary>
        private static DependencyProperty IsNormalModelProperty;
        /// <summary>
        /// Mirrors whether the maximise toggle left the window maximised.
        /// </summary>
        private static DependencyProperty IsRRTFullModelProperty;

        public bool IsFullScreen
        {
            get => (bool)GetValue( IsFullScreenProperty );
            private set => SetValue( IsFullScreenPropertyKey, value );
        }

        public bool IsNormalModel
        {
            get => (bool)GetValue(IsNormalModelProperty);
            set => SetValue(IsNormalModelProperty, value);
        }
        public bool IsRRTFullModel
        {
            get => (bool)GetValue(IsRRTFullModelProperty);
            set => SetValue(IsRRTFullModelProperty, value);
        }

        /// <summary>
        /// Window state saved when full screen is entered and restored when it is left.
        /// </summary>
        private WindowState previousState;

       

        /// <summary>
        /// Static so OnExecuted and App.OnNavigated can reach it; each MainWindow constructor
        /// replaces it with a new window.
        /// </summary>
        public static AnswerWindow AnswerView;

        static MainWindow()
        {
            DevTools = new RoutedCommand( "DevTools", typeof( MainWindow ) );
            Minimize = new RoutedCommand( "Minimize", typeof(MainWindow) );
            Maximize = new RoutedCommand( "Maximize", typeof(MainWindow) );
            Closable = new RoutedCommand( "Closable", typeof(MainWindow) );

            MinimizeForRRT = new RoutedCommand( "Maximize", typeof( MainWindow ) );
            MaximizeForRRT = new RoutedCommand( "Minimize", typeof( MainWindow ) );
            CloseForRRT = new RoutedCommand( "Closable", typeof( MainWindow ) );

            FullScreen = new RoutedCommand("FullScreen", typeof( MainWindow ) );

            IsFullScreenPropertyKey = DependencyProperty.RegisterReadOnly(
                "IsFullScreen" ,
                typeof( bool ),
                typeof( MainWindow ),
                new PropertyMetadata( BooleanBoxes.FalseBox, OnIsFullScreenChanged ) );
            IsFullScreenProperty = IsFullScreenPropertyKey.DependencyProperty;

            IsNormalModelProperty = DependencyProperty.Register(
               "IsNormalModel",
               typeof(bool),
               typeof(MainWindow),
               new PropertyMetadata(BooleanBoxes.FalseBox));
            IsRRTFullModelProperty = DependencyProperty.Register(
               "IsRRTFullModel",
               typeof(bool),
               typeof(MainWindow),
               new PropertyMetadata(BooleanBoxes.FalseBox));

            // Class-level bindings apply to every MainWindow without per-instance CommandBindings;
            // OnExecuted tells the commands apart by reference.
            CommandManager.RegisterClassCommandBinding( typeof( MainWindow ), new CommandBinding( DevTools, OnExecuted ) );
            CommandManager.RegisterClassCommandBinding( typeof( MainWindow ), new CommandBinding( Minimize, OnExecuted ) );
            CommandManager.RegisterClassCommandBinding( typeof( MainWindow ), new CommandBinding( Maximize, OnExecuted ) );
            CommandManager.RegisterClassCommandBinding( typeof( MainWindow ), new CommandBinding( Closable, OnExecuted ) );

            CommandManager.RegisterClassCommandBinding( typeof( MainWindow ), new CommandBinding(MinimizeForRRT, OnExecuted ) );
            CommandManager.RegisterClassCommandBinding( typeof( MainWindow ), new CommandBinding(MaximizeForRRT, OnExecuted ) );
            CommandManager.RegisterClassCommandBinding( typeof( MainWindow ), new CommandBinding( CloseForRRT, OnExecuted ) );

            CommandManager.RegisterClassCommandBinding( typeof( MainWindow ), new CommandBinding( FullScreen, OnExecuted ) );

        }

        public MainWindow()
        {
            InitializeComponent();
            InitializeWindow();
            // Bindings in the window's markup then resolve against its own properties.
            DataContext = this;

            // Created and shown before the event handlers are hooked, because each handler writes
            // to AnswerView and would fail on null.
            AnswerView = new AnswerWindow();
            AnswerView.Show();

            StateChanged += MainWindow_StateChanged;

            Activated += MainWindow_Activated;
            Deactivated += MainWindow_Deactivated;
        }

        /// <summary>
        /// Topmost is raised only while this window is active, so the answer window floats above it
        /// without staying above other applications after a switch.
        /// </summary>
        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            AnswerView.Topmost = false;
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            AnswerView.Topmost = true;
        }
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {

            // Only minimising is mirrored; a normal or maximised main window puts the answer
            // window into the normal state, not maximised.
            if (WindowState == WindowState.Minimized)
            {
                AnswerView.WindowState = WindowState.Minimized;
                return;
            }
            AnswerView.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// 初始化窗口大小
        /// </summary>
        private void InitializeWindow()
        {

            // Without an argument the window keeps its markup size and gets no owner.
            if (App.Argument is not null)
            {
                switch (App.ArgType)
                {
                    case "0":
                    default:
                        // Launch type 0 or unknown matches the owner window's rectangle: pixels
                        // are divided by Screenshot.GetScale, so 1920 pixels at a scale of 1.5
                        // give a width of 1280. If the call fails, the size is left unchanged.
                        if (NativeMethods.GetWindowRect(App.Argument.HWnd, out NativeMethods.RECT bounds))
                        {
                            var scale = Screenshot.GetScale();
                            Width = bounds.Width / scale;
                            Height = bounds.Height / scale;
                            WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        }
                        IsNormalModel = true;

                        break;

                    // Types 1 and 2 use fixed sizes centred on the screen.
                    case "1":
                        Width = 1200;
                        Height = 680;
                        WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        IsNormalModel = false;
                        break;

                    case "2":
                        Width = 1500;
                        Height = 850;
                        WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        IsNormalModel = false;
                        break;
                    case "3":
                        // Type 3 scales the primary screen by the menu font size relative to 12: a
                        // size of 15 gives 1.25, so a 1920 by 1080 screen yields 1536 by 824 after
                        // 40 is subtracted from the height.
                        var fontsize = System.Windows.Forms.SystemInformation.MenuFont.Size;
                        var xs = 1.0;

                        if (fontsize != 12)
                        {
                            xs = Math.Round(fontsize / 12,2);
                        }


                        // Round, ToString and int.Parse together only turn the rounded quotient
                        // into a whole number.
                        Width = int.Parse(Math.Round(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / xs, 0).ToString());
                        Height = int.Parse(Math.Round(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / xs, 0).ToString()) - 40;
                        WindowStartupLocation = WindowStartupLocation.CenterScreen;

                        IsNormalModel = false;

                        break;
                }
                // Runs for every launch type once sizing is done, including the JSON launch path,
                // where HWnd is zero.
                this.SetOwner(App.Argument.HWnd);
            }
        }

        /// <summary>
        /// Single handler for all eight class-bound commands; sender is the window the command
        /// reached.
        /// </summary>
        private static void OnExecuted( object sender, ExecutedRoutedEventArgs e )
        {
            if (sender is MainWindow window)
            {
                ICommand command = e.Command;
                if (ReferenceEquals(command, DevTools))
                {
                    try
                    {
                        // Puts the log file on the clipboard as a file drop; the true argument
                        // keeps it there after the process exits.
                        Clipboard.SetDataObject(new DataObject(DataFormats.FileDrop, new string[] { Log.FileName }), true);
                        var decorator = window.FindChild<AdornerDecorator>();
                        // The overlay appears only when an AdornerDecorator with an adorner layer
                        // and a DevTools template resource both exist; the clipboard copy happens
                        // either way.
                        if (decorator?.AdornerLayer is { } layer && window.TryFindResource("DevTools") is ControlTemplate template)
                        {
                            var content = decorator.Child;
                            var adorner = new TemplatedAdorner(content, template);
                            // This DispatcherTimer constructor starts the timer at once; the
                            // adorner travels in Tag, so AdornerTimer_Tick can remove it about a
                            // second later.
                            new DispatcherTimer(
                                    TimeSpan.FromMilliseconds(1024),
                                    DispatcherPriority.Normal,
                                    AdornerTimer_Tick,
                                    content.Dispatcher
                                ).Tag = adorner;
                            layer.Add(adorner);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Warn("复制日志文件到系统剪切板时产生异常：", ex);
                    }
                }
                else if (ReferenceEquals(command, Minimize) || ReferenceEquals(command, MinimizeForRRT))
                {
                    window.WindowState = WindowState.Minimized;
                }
                else if (ReferenceEquals(command, Maximize) || ReferenceEquals(command, MaximizeForRRT))
                {
                    // Toggles between maximised and normal; a minimised window also becomes
                    // maximised.
                    window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                    window.IsRRTFullModel = window.WindowState == WindowState.Maximized ? true : false;
                }
                else if (ReferenceEquals(command, Closable) || ReferenceEquals(command, CloseForRRT))
                {
                    // The answer window is closed explicitly, before the main window.
                    AnswerView.Close();
                    window.Close();
                }
                else if (ReferenceEquals(command, FullScreen))
                {
                    // Flipping the property runs OnIsFullScreenChanged, which does the style and
                    // state work.
                    window.IsFullScreen = !window.IsFullScreen;
                }
            }
        }

        private static void AdornerTimer_Tick( object sender , EventArgs e)
        {
            if (sender is DispatcherTimer timer)
            {
                // Stopped first, so the tick runs once and the adorner is detached once.
                timer.Stop();
                if (timer.Tag is TemplatedAdorner adorner)
                {
                    adorner.Detach();
                }
            }
        }

        private static void OnIsFullScreenChanged( DependencyObject d , DependencyPropertyChangedEventArgs e )
        {
            if (d is MainWindow mainWindow)
            {
                if ((bool)e.NewValue)
                {
                    mainWindow.previousState = mainWindow.WindowState;
                    // SetCurrentValue changes these values without replacing any binding on them.
                    mainWindow.SetCurrentValue( WindowStyleProperty, WindowStyle.None );
                    // Passing through Minimized makes the move to Maximized a real state change
                    // even when the window was already maximised, so it is re-sized under the
                    // borderless style. Both steps raise StateChanged, which briefly minimises the
                    // answer window.
                    mainWindow.SetCurrentValue( WindowStateProperty, WindowState.Minimized );
                    mainWindow.SetCurrentValue( WindowStateProperty, WindowState.Maximized );
                }
                else
                {
                    // ClearValue drops the None style, so the style from markup or theme applies
                    // again.
                    mainWindow.ClearValue( WindowStyleProperty );
                    mainWindow.SetCurrentValue( WindowStateProperty, mainWindow.previousState );
                }
            }
        }
    }
}
