/*
 * Pairs a Downloader with the ChineseToolsModel it serves, so one list entry can expose both. Only
 * DownloadToolModel raises change notification; Downloader is a plain property.
 */
using Quanevel.Common.NetTaskCore;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.SubjectTools;


namespace TeacherAssistant.CoursewareEditor.ViewModel.SubjectTools
{
    public class ToolsSegments : ObservableObject
    {
        private Downloader downloader;
        public Downloader Downloader
        {
            get { return downloader; }
            set { downloader = value; }
        }

        private ChineseToolsModel downloadToolModel;
        public ChineseToolsModel DownloadToolModel
        {
            get { return downloadToolModel; }
            set
            {
                downloadToolModel = value;
                this.Notify("DownloadToolModel");
            }
        }


        /// <summary>
        /// Assigns the downloader directly and the model through its property, so construction also
        /// raises the DownloadToolModel notification.
        /// </summary>
        public ToolsSegments(Downloader dloder, ChineseToolsModel _toolmodel)
        {
            this.downloader = dloder;
            this.DownloadToolModel = _toolmodel;
        }




    }
}
