using System;
using System.IO;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Records whether dsoframer.ocx got registered, in OcxIsRegister.txt beside the program.
    /// </summary>
    public static class OcxIsRegister
    {
        public static string FlagPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OcxIsRegister.txt"); }
        }

        public static void SetIsRegister(bool isRegister)
        {
            try
            {
                File.WriteAllText(FlagPath, isRegister.ToString());
            }
            catch (Exception ex)
            {
                Log.Error("保存dsoframer.ocx注册状态失败", ex);
            }
        }
    }
}
