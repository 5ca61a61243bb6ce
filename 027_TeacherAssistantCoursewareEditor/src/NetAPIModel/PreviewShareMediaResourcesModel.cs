/*
 * Holds one shared media resource preview, and most of its members are plain auto-properties. P1
 * and P2 are the exceptions. Their setters take text of the form name=number and keep only the
 * number. They then clamp or shift that number and store a rebuilt name=number string, which the
 * getter returns as is.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class PreviewShareMediaResourcesModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Describle { get; set; }

        public string FileExt { get; set; }

        public string FileSize { get; set; }

        public string DownloadUrl { get; set; }

        public string ModifyTime { get; set; }

        public string CreateTime { get; set; }

        public string TypeName { get; set; }

        public string PreviewUrl { get; set; }

        public int ViewCount { get; set; }

        public int DownloadCount { get; set; }

        public string FileId { get; set; }

        public string FileName { get; set; }

        public string FlvUrl { get; set; }

        public string UserName { get; set; }
        /// <summary>
        /// 课件打开模式参数1
        ///player_swf.aspx?p={Id }&p1=playWidth=400&p2=playHeight=380&p3=2&p4=1&p5=0&p6=1&log=true
        /// </summary>
        private string p1;
        /// <summary>
        /// Setter keeps only the text after the first '='; a null value throws. A result below 10
        /// or above 400, or failed parsing (playWidth becomes 0), gives "playWidth=400", otherwise 10 is
        /// taken off: "playWidth=300" stores "playWidth=290".
        /// </summary>
        public string P1 {
            // The getter returns the already shifted value, so feeding it back into the setter
            // takes 10 off again: assigning playWidth=300, then assigning the getter's result,
            // ends at playWidth=280.
            get { return p1; }
            set
            {
                int playWidth = -1;
                int.TryParse(value.Substring(value.IndexOf("=") + 1),out playWidth);
                if(playWidth < 0 || playWidth < 10 || playWidth > 400)
                    p1 = "playWidth=400";
                else
                    p1 = "playWidth=" + (playWidth - 10).ToString();
            }
        }
        /// <summary>
        /// 课件打开模式参数2
        ///player_swf.aspx?p={Id }&p1=playWidth=400&p2=playHeight=380&p3=2&p4=1&p5=0&p6=1&log=true
        /// </summary>
        private string p2;
        /// <summary>
        /// Works like P1 with a cap of 380. A null value throws, and the text after the first '='
        /// is parsed. A result under 10, above 380 or unparsable gives playHeight=380; otherwise 10
        /// is taken off, so playHeight=200 stores playHeight=190.
        /// </summary>
        public string P2
        {
            get { return p2; }
            set
            {
                int playHeight = -1;
                // When the text has no '=', IndexOf returns -1 and Substring(0) takes the whole
                // text; if that fails to parse, playHeight is set to 0 and the capped value is
                // stored.
                int.TryParse(value.Substring(value.IndexOf("=") + 1),out playHeight);
                if(playHeight<0 || playHeight < 10 || playHeight > 380)
                    p2 = "playHeight=380";
                else
                    p2 = "playHeight=" + (playHeight - 10).ToString();
            }
        }
    }
}
