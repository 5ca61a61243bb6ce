/*
 * Holds one resource file download task; Create fills the shared download fields, then attaches
 * the user and the ResFile, and returns this so it can be chained after construction.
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

namespace TeacherAssistant.Modules.Login
{
    public class GRZXResDownInfo : BaseDownloadTaskInfo<GRZXResDownInfo>
    {
        public ResFile Res { set; get; }

        /// <summary>
        /// user must not be null, since its UserId is read before anything else.
        /// </summary>
        public  GRZXResDownInfo Create(string url, string title, string fileName,ResFile res,User user, Action<DownloadInfo> taskAction,object tag=null)
        {
            base.Create(url, title, fileName, tag == null ? null : tag.ToString(), user.UserId, taskAction);
            this.UserId = user.UserId;
            this.UserName = user.UserName;
            Res = res;
            this.Tag = tag;
            return this;
        }

        public override void Completed()
        {
            
        }
    }
}
