using System;

namespace TeacherAssistant.CoursewareEditor.CommonUtils.Logger
{
    /// <summary>
    /// The editor's log, written through the suite's log file (Quanevel.Common.Utility.Logger.Log).
    /// </summary>
    public static class Log
    {
        public static void Debug(object message) { global::Quanevel.Common.Utility.Logger.Log.Debug(message); }

        public static void Info(object message) { global::Quanevel.Common.Utility.Logger.Log.Info(message); }

        public static void Info(string message, Exception ex) { global::Quanevel.Common.Utility.Logger.Log.Info(message, ex); }

        public static void Info(string format, params object[] args) { global::Quanevel.Common.Utility.Logger.Log.Info(Format(format, args)); }

        public static void Warning(string format, params object[] args) { global::Quanevel.Common.Utility.Logger.Log.Warn(Format(format, args)); }

        public static void Error(object message) { global::Quanevel.Common.Utility.Logger.Log.Error(message); }

        public static void Error(string message, Exception ex) { global::Quanevel.Common.Utility.Logger.Log.Error(message, ex); }

        public static void Error(string format, params object[] args) { global::Quanevel.Common.Utility.Logger.Log.Error(Format(format, args)); }

        private static string Format(string format, object[] args)
        {
            // A message without arguments is written as it is, braces and all.
            if (args == null || args.Length == 0)
            {
                return format;
            }
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(", ", args);
            }
        }
    }
}
