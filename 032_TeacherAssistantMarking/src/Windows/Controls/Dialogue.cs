/*
 * Abstract base window for dialogs with OK and Cancel. Both commands are bound at class level to
 * one handler, which calls the subclass's OnOK or OnCancel and then closes the window. Pressing
 * the mouse on an element named PART_Draggable drags the window.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace TeacherAssistant.Marking.Windows.Controls
{
    /// <summary>
    /// 表示一个用户界面的对话框。
    /// </summary>
    public abstract class Dialogue : Window
    {
        /// <summary>
        /// 表示“确认”命令。
        /// </summary>
        public static readonly RoutedCommand OK;

        /// <summary>
        /// 表示“取消”命令。
        /// </summary>
        public static readonly RoutedCommand Cancel;

        /// <summary>
        /// 当确认时发生。
        /// </summary>
        protected abstract void OnOK();

        /// <summary>
        /// 当取消时发生。
        /// </summary>
        protected abstract void OnCancel();

        /// <summary>
        /// 初始化 <see cref="Dialogue"/> 类的静态构造函数。
        /// </summary>
        static Dialogue()
        {
            OK = new RoutedCommand("OK", typeof(Dialogue));
            Cancel = new RoutedCommand( "Cancel", typeof( Dialogue ) );

            Dialogue.DefaultStyleKeyProperty.OverrideMetadata( typeof( Dialogue ), new FrameworkPropertyMetadata( typeof( Dialogue ) ) );

            CommandManager.RegisterClassCommandBinding( typeof( Dialogue ), new CommandBinding( OK, Executed ) );
            CommandManager.RegisterClassCommandBinding( typeof( Dialogue ), new CommandBinding( Cancel, Executed ) );
        }

        /// <summary>
        /// 初始化 <see cref="Dialogue"/> 类的新实例。
        /// </summary>
        protected Dialogue()
        {
            // Positions the dialog relative to Owner, so callers set Owner before showing it for
            // the centring to apply.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        protected override void OnMouseDown( MouseButtonEventArgs e )
        {
            try
            {
                // Only a press whose original source is named PART_Draggable starts a drag;
                // DragMove throws when the left button is not down, and that exception is
                // swallowed.
                if (e.OriginalSource is FrameworkElement element && element.Name is "PART_Draggable")
                {
                    DragMove();
                }
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // Runs on every path, including after a swallowed exception, so base handling
                // happens whether or not a drag took place.
                base.OnMouseDown( e );
            }
        }

        private static void Executed( object sender, ExecutedRoutedEventArgs e )
        {
            if (sender is Dialogue dialogue)
            {
                ICommand command = e.Command;
                if (ReferenceEquals(command, OK))
                {
                    dialogue.OnOK();
                }
                else if (ReferenceEquals(command, Cancel))
                {
                    dialogue.OnCancel();
                }

                // Close follows either command; if OnOK or OnCancel throws, Close is not reached.
                dialogue.Close();
            }
        }
    }
}
