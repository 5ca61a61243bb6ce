/*
 * Carries one download's details into the transfer service. Create fills the base record with the
 * URL, title, save path, the resource's ResourceId and the current user's id, keeps the model and
 * page, and returns the same instance so setup can be chained.
 */
using TeacherAssistant.CoursewareEditor.CallResource;
using Quanevel.Common.NetTask;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.Model.CallResource
{
    public class ResourceDownloadTaskInfo : BaseDownloadTaskInfo<ResourceDownloadTaskInfo>
    {
        private PPTApplyPage pptpage;
        private NetworkResourceModel netResouces;
        private string savefilepath;

        public ResourceDownloadTaskInfo Create(string url, string title,string fileName, NetworkResourceModel res, PPTApplyPage pptpage)
        {
            base.Create(url, title, fileName, res.ResourceId,  CommonData.User.UserId);
            netResouces = res;
            this.pptpage = pptpage;

            savefilepath = fileName;
            return this;
        }

        public override void Completed()
        {
        }
    }
}
