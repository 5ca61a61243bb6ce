using System;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// A command that runs the given action with its parameter; it can always execute.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public DelegateCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return execute != null && (canExecute == null || canExecute(parameter == null ? default(T) : (T)parameter));
        }

        public void Execute(object parameter)
        {
            if (execute != null)
            {
                execute(parameter == null ? default(T) : (T)parameter);
            }
        }
    }
}
