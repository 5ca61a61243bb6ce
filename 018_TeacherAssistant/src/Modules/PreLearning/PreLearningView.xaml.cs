namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// The pre-learning (课前导学) module of the main menu; its pages (my, shared and classic
    /// guides) are the NavItems MainWindowViewModel gives the shell.
    /// </summary>
    public partial class PreLearningView
    {
        public PreLearningView()
        {
            this.InitializeComponent();
        }
    }
}
