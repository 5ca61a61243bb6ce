/*
 * Recomputes the MD5 of a courseware's local file. When it differs from the stored hash, it saves
 * the new hash through CoursewareManager and marks the resource as locally new unless its upload
 * flag is "1". Any exception is logged rather than rethrown.
 */
using System;
using System.IO;
using TeacherAssistant.Core;
using System.Linq;
using System.Windows;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Services;
using Quanevel.Common.Model;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.Utility;
using Quanevel.Common.ManageMyResource;
using System.Windows.Threading;
using System.IO.Compression;
using TeacherAssistant.Models.Beike;
using ICSharpCode.SharpZipLib.Zip;
using Quanevel.Common.Network;
using Quanevel.Common.Events;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// 课件表格实体
    /// </summary>
    public partial class CoursewareModel : TransportViewModel
    {
        /// <summary>
        /// 修改md5值
        /// </summary>
        public void CheckMd5AndUpdate()
        {
            try
            {
                // 课件修改
                string mid_md5 = string.Empty;
                if (coursetype == CourseTypeStatus.ppt)
                {
                    // 转化的课件是带扩展名的
                    if (LocalRes.FileFullPath.Contains("ppt"))
                    {
                        mid_md5 = SerializableHelper.GetMD5HashFromFile(LocalRes.FileFullPath);
                    }
                    else
                    {
                        string dirmd5 = System.IO.Path.GetDirectoryName(LocalRes.FileFullPath);
                        // Searches every folder under the file's directory and hashes the first
                        // match. With no match, files[0] throws and the catch logs it, leaving
                        // LocalRes untouched.
                        string[] files=Directory.GetFiles(dirmd5,"*.ppt",SearchOption.AllDirectories);
                        mid_md5 = SerializableHelper.GetMD5HashFromFile(files[0]);
                    }
                    
                }
                else
                {
                    mid_md5 = SerializableHelper.GetMD5HashFromFile(LocalRes.FileFullPath);
                }
                // Only a changed hash sets the flag and triggers the save.
                if (mid_md5 != LocalRes.Md5)
                {
                    LocalRes.Md5 = mid_md5;
                    // An upload flag of "1" is kept as is; any other value becomes "LocalNew".
                    if(LocalRes.IsUploading != "1")
                    {
                        LocalRes.IsUploading = "LocalNew";
                    }
                    CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);
                }
            }
            catch (Exception ex)
            {
                Quanevel.Common.Utility.Logger.Log.Error(ex);
            }
        }
    }
}
