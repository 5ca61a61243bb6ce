using System;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor
{
    /// <summary>
    /// Puts the editor's shared styles (the canvas' and the animation storyboards') into the application's resources.
    /// </summary>
    public static class ThemeManager
    {
        private static readonly string[] Sources =
        {
            "/TeacherAssistant.CoursewareEditor.Core;component/Themes/Generic.xaml",
            "/TeacherAssistant.CoursewareEditor.Core;component/AnimationLib/Themes/AnimatioanStoryBoard.xaml"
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
