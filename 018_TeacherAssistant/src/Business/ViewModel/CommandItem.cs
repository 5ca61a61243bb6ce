using System.Windows.Input;

namespace Quanevel.Common.Business
{
    /// <summary>
    /// A command of a list's tool bar over the ticked items: its kind (Key), text, tip and command.
    /// </summary>
    public class CommandItem
    {
        public string Key { get; private set; }
        public string Title { get; private set; }
        public string ToolTip { get; private set; }
        public ICommand Command { get; private set; }

        private static CommandItem Create(string key, ICommand command, string title, string toolTip)
        {
            return new CommandItem { Key = key, Command = command, Title = title, ToolTip = toolTip };
        }

        public static CommandItem CreateMoveItem(ICommand command, string title, string toolTip)
        {
            return Create("Move", command, title, toolTip);
        }

        public static CommandItem CreateDeleteItem(ICommand command, string title, string toolTip)
        {
            return Create("Delete", command, title, toolTip);
        }

        public static CommandItem CreateDeleteItem1(ICommand command, string title, string toolTip)
        {
            return Create("Delete", command, title, toolTip);
        }

        public static CommandItem CreateStartItem(ICommand command, string title, string toolTip)
        {
            return Create("Start", command, title, toolTip);
        }

        public static CommandItem CreatePauseItem(ICommand command, string title, string toolTip)
        {
            return Create("Pause", command, title, toolTip);
        }

        public static CommandItem CreateCancelItem(ICommand command, string title, string toolTip)
        {
            return Create("Cancel", command, title, toolTip);
        }
    }
}
