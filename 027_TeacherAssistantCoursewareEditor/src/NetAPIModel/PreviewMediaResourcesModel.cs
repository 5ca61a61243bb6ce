/*
 * Holds one media resource preview record, mixing auto-properties for counts, times, score and
 * URLs with private fields exposed through pass-through properties. No accessor validates or
 * converts anything. String fields start at null, numbers start at zero, and only the image list
 * is created up front. Some values appear in two forms, such as ViewCount as an int and
 * View_number as a string, and the class keeps no link between such pairs.
 */
using System.Collections.Generic;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class PreviewMediaResourcesModel
    {
        public string CourseId { get; set; }
        public string Title { get; set; }
        public string ChapterId { get; set; }
        /// <summary>
        /// Counts are ints that default to 0, so an unset count cannot be told apart from a real
        /// zero.
        /// </summary>
        public int ViewCount { get; set; }
        public int CollectedCount { get; set; }
        public int DownCount { get; set; }
        public string CreatorId { get; set; }
        public string CreateTime { get; set; }
        public string ModifyTime { get; set; }
        public string ThumbnailUrl { get; set; }
        public string ClassfiitonId { get; set; }
        public double Score { get; set; }
        public int CommentCount { get; set; }
        public string DownUrl { get; set; }
        public string Source { get; set; }

        /// <summary>
        /// These backing fields have no initialisers, so each matching property reads null until
        /// set.
        /// </summary>
        private string course_ware_id;
        
        private string file_name;
        
        private string file_flmoat;
        
        private string course_ware_author;
        
        private string course_ware_describe;
        
        private string file_save_path;
        
        private string file_size;
        
        private string h5Data;

        private string update_time;

        private string course_ware_name;

        private string resource_type;

        private string resource_type_son;

        private string view_number;

        private string download_number;

        private string file_path;

        private string runTime;

        private string fid;

        /// <summary>
        /// Created at construction, so LstImg is non-null on a new instance; the setter can still
        /// replace it with null or another list, and that reference is stored as given.
        /// </summary>
        private List<string> _lstImg = new List<string>();

        public string Course_ware_id { get { return this.course_ware_id; } set { this.course_ware_id = value; } }
        
        public string File_name { get { return this.file_name; } set { this.file_name = value; } }

        public string File_flmoat { get { return this.file_flmoat; } set { this.file_flmoat = value; } }

        public string Course_ware_author { get { return this.course_ware_author; } set { this.course_ware_author = value; } }
        
        public string Course_ware_describe { get { return this.course_ware_describe; } set { this.course_ware_describe = value; } }

        public string File_save_path { get { return this.file_save_path; } set { this.file_save_path = value; } }

        public string File_size { get { return this.file_size; } set { this.file_size = value; } }
        
        /// <summary>
        /// H5Data is stored and returned as plain text with no processing.
        /// </summary>
        public string H5Data { get { return this.h5Data; } set { this.h5Data = value; } }

        /// <summary>
        /// File_length is a long held apart from the text in File_size, so setting one leaves the
        /// other unchanged.
        /// </summary>
        public long File_length { get; set; }

        public string Update_time { get { return this.update_time; } set { this.update_time = value; } }
        
        public string Course_ware_name { get { return this.course_ware_name; } set { this.course_ware_name = value; } }

        public string Resource_type { get { return this.resource_type; } set { this.resource_type = value; } }
        
        public string Resource_type_son { get { return this.resource_type_son; } set { this.resource_type_son = value; } }

        public string View_number { get { return this.view_number; } set { this.view_number = value; } }

        public string Download_number { get { return this.download_number; } set { this.download_number = value; } }

        public List<string> LstImg { get { return this._lstImg; } set { this._lstImg = value; } }

        public string File_Path { get { return this.file_path; } set { this.file_path = value; } }

        public string RunTime { get { return this.runTime; } set { this.runTime = value; } }

        public string Fid { get { return this.fid; } set { this.fid = value; } }
    }
}
