/*
 * Holds one subject tool media preview as pass-through string properties plus a list of image
 * URLs. Only ImageUrl has logic: its getter creates an empty list when the field is null, so
 * callers can add to it without a null check.
 */
using System.Collections.Generic;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class PreviewSubjectToolMediaModel
    {
        /// <summary>
        /// These fields have no initialisers, so each string property reads null until assigned.
        /// </summary>
        private string course_ware_name;
        private string resource_type;
        private string src_source;
        private string update_time;
        private string course_ware_describe;
        private string file_flmoat;
        private string copyright_owner;
        private string file_save_path;
        private string preview_images;
        /// <summary>
        /// Left null at construction, and ImageUrl creates the list on first read.
        /// </summary>
        private List<string> imagerul;
        private string file_size;
        public string Course_ware_name
        {
            get { return course_ware_name; }
            set { this.course_ware_name = value; }
        }
        public string Resource_type
        {
            get { return resource_type; }
            set { this.resource_type = value; }
        }
        public string Src_source
        {
            get { return src_source; }
            set { this.src_source = value; }
        }
        public string Update_time
        {
            get { return update_time; }
            set { this.update_time = value; }
        }
        public string Course_ware_describe
        {
            get { return course_ware_describe; }
            set { this.course_ware_describe = value; }
        }
        public string File_flmoat
        {
            get { return file_flmoat; }
            set { this.file_flmoat = value; }
        }
        public string Copyright_owner
        {
            get { return copyright_owner; }
            set { this.copyright_owner = value; }
        }
        public string File_save_path
        {
            get { return file_save_path; }
            set { this.file_save_path = value; }
        }
        public string Preview_images
        {
            get { return preview_images; }
            set { this.preview_images = value; }
        }
        /// <summary>
        /// Because the getter stores the new list in the field before returning it, items added to
        /// the returned list are kept. Assigning null is allowed and makes the next read create a
        /// fresh empty list, dropping the earlier items.
        /// </summary>
        public List<string> ImageUrl
        {
            get
            {
                if (imagerul == null)
                {
                    imagerul = new List<string>();
                }
                return imagerul;
            }
            set { this.imagerul = value; }
        }
        public string File_size
        {
            get { return file_size; }
            set { this.file_size = value; }
        }
    }
}
