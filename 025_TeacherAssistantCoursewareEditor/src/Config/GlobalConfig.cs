namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Layout sizes shared by the editor's canvas, items and rich text boxes.
    /// </summary>
    public static class GlobalConfig
    {
        /// <summary>
        /// Height of the design canvas (pages are 1024 x 768).
        /// </summary>
        public const double DESIGNERCANVASHEIGHT = 768;

        /// <summary>
        /// Margin kept free inside the design canvas when items are resized.
        /// </summary>
        public const double DESIGNERCANVASPADDING = 4;

        /// <summary>
        /// Room a designer item keeps around its content.
        /// </summary>
        public const double ITMEPADDING = 4;

        /// <summary>
        /// Indent of a list's markers in a rich text box.
        /// </summary>
        public const double ITMEPADDINGLEFT = 20;

        /// <summary>
        /// Document offsets between the caret and the block before it after a Backspace.
        /// </summary>
        public const int BACKBLOCK = 2;
    }
}
