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

        public DelegateCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return execute != null;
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
