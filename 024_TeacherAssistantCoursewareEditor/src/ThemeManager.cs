using System;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor
{
    /// <summary>
    /// Puts the editor's shared styles (the canvas', the animation storyboards', the question layouts and the window's
    /// button style) into the application's resources.
    /// </summary>
    public static class ThemeManager
    {
        private static readonly string[] Sources =
        {
            "/TeacherAssistant.CoursewareEditor.Core;component/Themes/Generic.xaml",
            "/TeacherAssistant.CoursewareEditor.Core;component/AnimationLib/Themes/AnimatioanStoryBoard.xaml",
            "/TeacherAssistant.CoursewareEditor.BasicElements;component/src/TestQuestions/QuestionTemplates.xaml",
            "/TeacherAssistant.CoursewareEditor.Comm;component/src/Themes/EditorWindowStyles.xaml"
        };

        public static void LoadAllResources()
        {
            var app = Application.Current;
            if (app == null) return;
            foreach (var source in Sources)
            {
                app.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(source, UriKind.Relative) });
            }
        }
    }
}
