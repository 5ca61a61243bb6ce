using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model.PlateControls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PlateControls
{
    /// <summary>
    /// Hint text each kind of plate control shows while it is empty.
    /// </summary>
    public class PlateControlText
    {
        public Dictionary<PlateControlType, string> controlTextList = new Dictionary<PlateControlType, string>();

        public PlateControlText()
        {
            foreach (PlateControlType type in Enum.GetValues(typeof(PlateControlType)))
            {
                controlTextList[type] = GetText(type.ToString());
            }
        }

        private static string GetText(string typeName)
        {
            if (typeName.EndsWith("SubTitle")) return "单击此处添加副标题";
            if (typeName.Contains("Title")) return "单击此处添加标题";
            if (typeName.Contains("Pic") || typeName.Contains("Image") || typeName.Contains("Iamge")) return "单击此处添加图片";
            if (typeName.Contains("Video") || typeName.Contains("Media") || typeName.Contains("PlayBack")) return "单击此处添加视频";
            return "单击此处添加文本";
        }
    }
}
