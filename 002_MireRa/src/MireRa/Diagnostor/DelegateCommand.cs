using System;
using System.Windows.Input;

namespace MireRa.Diagnostor
{
    /// <summary>
    /// 执行指定操作的命令；callback 在操作之后调用
    /// </summary>
    internal sealed class DelegateCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;
        private readonly Action<ICommand> callback;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public DelegateCommand(Action execute, Action<ICommand> callback) : this(execute)
        {
            this.callback = callback;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => canExecute?.Invoke() ?? true;

        public void Execute(object parameter)
        {
            execute();
            callback?.Invoke(this);
        }
    }

    /// <summary>
    /// 以 CommandParameter 执行指定操作的命令；callback 在操作之后调用
    /// </summary>
    internal sealed class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Action<ICommand, T> callback;

        public DelegateCommand(Action<T> execute, Action<ICommand, T> callback)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.callback = callback;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            var value = (T)parameter;
            execute(value);
            callback?.Invoke(this, value);
        }
    }
}
