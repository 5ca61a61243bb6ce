/*
 * Exposes a COM control that checks for, and starts, an editor executable stored beside the loaded
 * assembly. Both methods find the folder the same way, so calling CanLaunch first shows whether
 * Launch will find the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using TeacherAssistant.CoursewareEditor.ActiveX;

namespace TeacherAssistant.CoursewareEditor.Themes
{
    /// <summary>
    /// Makes the class creatable from COM clients by this ProgId and Guid.
    /// </summary>
    [ProgId("WuHan.ZaldaRaMathActiveX")]
    [Guid("16111AD1-9798-9150-A236-1F2684A105A1")]
    [ComVisible(true)]
    public class PreparationActiveX : ActiveXControl
    {
        #region Methods

        public void Launch(string token)
        {
            string location = Assembly.GetExecutingAssembly().Location;
            var directory = Path.GetDirectoryName(location);
            // With no directory, Launch returns without starting anything.
            if (directory != null)
            {
                string filename = Path.Combine(directory, "TeacherAssistant.CoursewareEditor.exe");
                Process process = new Process
                                      {
                                          StartInfo = new ProcessStartInfo
                                              {
                                                  FileName = filename,
                                                  Arguments = token.Replace("\"", @""""""""),
                                                  UseShellExecute = false
                                              }
                                      };
                process.Start();
                // Waits at most three seconds; the editor keeps running if it has not exited by
                // then.
                process.WaitForExit(3000);
            }
        }

        public bool CanLaunch()
        {
            string location = Assembly.GetExecutingAssembly().Location;
            var directory = Path.GetDirectoryName(location);
            return directory != null && File.Exists(Path.Combine(directory, "TeacherAssistant.CoursewareEditor.exe"));
        }

        #endregion
    }
}
