/*
 * Bundles the settings for one page-loading job as public fields: the three sizing flags, scroll
 * X/Y, ScalnXY, page range string, path and gid, plus the notifyLoad callback with nine
 * parameters.
 */
using System;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View;

namespace TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.ViewModel
{
    internal class SentBitMapThreadParmClass
    {
        public bool IsHeightAuto;
        public bool IsWidthHeightAuto;
        public bool IsWidthAuto;

        public double X;
        public double Y;
        public double ScalnXY;
        public string pageStartEnd;
        public string path;
        public string gid;

        public Action<string, bool, bool, bool, double, double, double, int, int> notifyLoad;
    }
}
