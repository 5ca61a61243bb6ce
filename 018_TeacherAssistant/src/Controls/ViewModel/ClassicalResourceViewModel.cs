/*
 * Pairs a ClassicFile with a collect command and has no logic, so the code that builds an item
 * sets both.
 */
using TeacherAssistant.Core;
using TeacherAssistant.Models.PreResource;
using System.Windows.Input;

namespace TeacherAssistant.Controls.ViewModel
{
    public class ClassicalResourceViewModel
    {
        public ClassicFile Res { get; set; }

        public ICommand CollectCommand
        {
            get;
            set;
        }
    }
}
