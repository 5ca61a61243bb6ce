namespace teacherAssistant.ViewModels
{
    /// <summary>
    /// What a notice window shows (UIUtil): Title is the kind (ScrollWindow: how many 20-second rounds;
    /// MessageWindow: 1 picture, 2 video), Content the text or the address.
    /// </summary>
    public class NotifyData
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
