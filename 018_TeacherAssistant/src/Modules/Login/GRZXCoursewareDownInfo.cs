/*
 * Holds one courseware download task. Create fills the shared download fields from the URL, title
 * and file name, then attaches the user, the courseware item and the selected chapter id, and
 * returns this for chaining.
 */
using System;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models;
using Quanevel.Common.Business;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.Modules.PreResource;
using Quanevel.Common.Utility;
using System.IO;
using TeacherAssistant.Core;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Models.Beike;

namespace TeacherAssistant.Modules.Login
{
    public class GRZXCoursewareDownInfo : BaseDownloadTaskInfo<GRZXResDownInfo>
    {
        public Courseware Res { set; get; }

        public string SelectedChapterId { set; get; }

        public GRZXCoursewareDownInfo Create(string url, string title, string fileName,Courseware res,User user,string selectedChapterId,Action<DownloadInfo> taskAction,object tag=null)
        {
            // The base receives tag only as text, with null kept as null; the original object is
            // stored in Tag afterwards.
            base.Create(url, title, fileName, tag == null ? null : tag.ToString(), user.UserId, taskAction);
            this.UserId = user.UserId;
            this.UserName = user.UserName;
            this.SelectedChapterId = selectedChapterId;
            this.Res = res;
            this.Tag = tag;
            return this;
        }

        public override void Completed()
        {

        }
    }
}
