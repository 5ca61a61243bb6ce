using System;
using System.IO;
using Microsoft.Office.Core;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility.Logger;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace TeacherAssistant.Modules.Beike.InnerView
{
    /// <summary>
    /// The PowerPoint a new slide courseware is made in: started here, watched through its close,
    /// save, selection and deactivate events, and ended by ExitCurrentPPTProcess.
    /// </summary>
    public partial class PPTCourseStart
    {
        /// <summary>
        /// Creates a blank presentation saved at filepath in a PowerPoint started for it, and
        /// watches it as the courseware being made.
        /// </summary>
        private void CreatePPTDocFileAndOpen(string filepath)
        {
            PassParamToPPTAddin();
            Type t = Type.GetTypeFromProgID("PowerPoint.Application");
            if (t == null)
            {
                Msg.ShowInfo("创建PPT课件失败，请确认已安装PowerPoint！");
                return;
            }
            pa = (PowerPoint.Application)Activator.CreateInstance(t);
            PowerPoint.Presentation pres = pa.Presentations.Add(MsoTriState.msoTrue);
            pres.SaveAs(filepath);
            FilePPTPath = Path.GetDirectoryName(filepath);
            PPTFileName = filepath;
            IsNeedSave = false;
            IsCloseSave = false;
            IsRequestAnswer = false;
            CurrentID = pa.ActiveWindow.HWND.ToString();
            PowerPointID = pa.HWND.ToString();
            WindowsApplicationList[PowerPointID] = new PPTThreadClose { ID = PowerPointID, pa = pa, Pres = pres, PPTFile = filepath, ApplicationName = pa.Caption };
            pa.PresentationClose += pa_PresentationClose;
            pa.PresentationSave += pa_PresentationSave;
            pa.WindowSelectionChange += pa_WindowSelectionChange;
            pa.WindowDeactivate += pa_WindowDeactivate;
            IsWindowsOpen = true;
        }

        /// <summary>
        /// Closes the presentation and quits the PowerPoint started for it (its close watcher
        /// ends); no courseware window counts as open after.
        /// </summary>
        private void ExitCurrentPPTProcess(PowerPoint.Presentation Pres)
        {
            if (pa != null)
            {
                pa.PresentationClose -= pa_PresentationClose;
                pa.PresentationSave -= pa_PresentationSave;
                pa.WindowSelectionChange -= pa_WindowSelectionChange;
                pa.WindowDeactivate -= pa_WindowDeactivate;
            }
            try
            {
                if (Pres != null)
                {
                    Pres.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Warn("ExitCurrentPPTProcess:" + ex.Message);
            }
            if (WindowsApplicationList.ContainsKey(PowerPointID))
            {
                WindowsApplicationList[PowerPointID].ClosePPTThread();
                WindowsApplicationList.Remove(PowerPointID);
            }
            ExitAndClosePPTFile();
            IsWindowsOpen = false;
            IsCloseThreadPPT = false;
            IsCloseSave = false;
            IsNeedSave = false;
        }
    }
}
