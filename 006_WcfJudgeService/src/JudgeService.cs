/*
 * Implements the service contract using registry lookups, running-process checks and the launch
 * helpers in StartProcessHelper. IsInstalled checks a ClassesRoot key and the file named in one of
 * its values. CheckAndStartProgram finds the executable through GetProcessFullPath. If
 * TeacherAssistant is already running, it checks the request with CheckString and passes the
 * result to a WebStart executable in the same folder. Otherwise it starts the main executable
 * directly in the active user session. SaveUserData and QueryUserData share one static string, so
 * every caller reads what the most recent caller saved.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Diagnostics;
using Microsoft.Win32;
using System.ServiceModel.Web;
using System.IO;
using System.Xml.Serialization;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Web;


namespace WcfJudgeService
{ 
    /// <summary>
    /// Allowed lets the service run with or without ASP.NET compatibility hosting; none of the
    /// methods below read the ASP.NET request context.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]   
    public class JudgeService : IJudgeService
    {
        /// <summary>
        /// Static and shared across all service instances and requests; each SaveUserData call
        /// overwrites it, and it starts as an empty string.
        /// </summary>
        public static string Param="";


        /// <summary>
        /// 判断老师端有没有安装
        /// </summary>
        /// <returns>0是安装，1是没安装</returns>
        public string IsInstalled()
        {
            try
            {
                // OpenSubKey returns null when the key is absent, and that case maps to "1".
                RegistryKey rsg = Registry.ClassesRoot.OpenSubKey("TeacherAssistant");//要判断的节点
                if (rsg != null)
                {
                    // The "URL Protocol" value is treated as a file path; if the value is missing,
                    // GetValue returns null, ToString throws, and the catch logs the error and
                    // returns "1".
                    string replaceParam = rsg.GetValue("URL Protocol").ToString();

                    if (File.Exists(replaceParam))
                    {
                        // Only a present key whose value names an existing file gives the
                        // installed result.
                        return "0_newverison";
                    }
                    else
                    {
                        return "1";
                    }
                }
                else
                    return "1";
            }
            catch (Exception ee)
            {
                Log.LogError(ee);
                return "1";
            }
        }

        /// <summary>
        /// 保存数据临时接口
        /// </summary>
        /// <param name="param"></param>
        public void SaveUserData(string param)
        {
            JudgeService.Param = param;           
        }

        public string QueryUserData()
        {            
            // GetProcessesByName takes the name without ".exe"; the saved data is handed out only
            // while such a process exists.
            if(Process.GetProcessesByName("TeacherAssistant").Any())
                return Param;
            else
                return "";
        }
        /// <summary>
        /// 得到教师端参数后根据参数选择直接启动或者重新连接
        /// </summary>
        /// <returns></returns>
        /// <remarks>第一位为连接状态码:0为直接连接，1为安装locale重新连接，第二位为启动的是哪个进程</remarks>
        public string CheckAndStartProgram(string xml)
        {
            try
            {
                //查看注册表里教学助手的位置信息(绝对路径)
                string FullPath = string.Empty;
                string BasePath = string.Empty;
                string WebStartPath = string.Empty;
                // Gets either the registered full path of the executable or "000001" when the App
                // Paths entry is missing, is not a plain string, or points to a file that does not
                // exist.
                FullPath = StartProcessHelper.GetProcessFullPath("TeacherAssistant.exe");

                #region 检测是否安装本地组件WebStart
                // Removing the executable name from the full path leaves the folder with its
                // trailing separator, e.g. C:\Apps\TA\TeacherAssistant.exe becomes C:\Apps\TA\,
                // and the WebStart path is built from that folder.
                BasePath = new FileInfo(FullPath).FullName.Replace("TeacherAssistant.exe", "");//获取当前目录信息

                WebStartPath = BasePath + "TeacherAssistant.WebStart.exe";


                BasePath = new FileInfo(FullPath).FullName.Replace("TeacherAssistant.exe", "").Replace(" ", "<");//获取当前目录信息
                #endregion

                // This branch chooses the route: if TeacherAssistant is already running, the
                // request goes through WebStart; if not, the main executable is started with the
                // raw XML.
                if (StartProcessHelper.CheckRuning("TeacherAssistant"))//地址栏方式启动
                {
                    string param = StartProcessHelper.CheckString(xml);
                    // The length test separates the two kinds of CheckString result. Every error
                    // text it returns is at most 9 characters. The argument string starts with "
                    // usessionId=", which alone is 12 characters, and has more keys after it.
                    if (param.Length > 12)//检测参数正确后调用WebStart
                    {                 
                        // Starts WebStart in the active user's session with the formatted
                        // arguments; the call does not wait for the child to finish.
                        StartProcessHelper.LaunchChildProcess(WebStartPath, param);  //Webstart启动
                        return "000000";                       
                    }
                    else                                                                //检测参数有误后返回错误原因
                        return param;
                }
                else//新开机运行Webstart
                {
                  
                    if (!string.IsNullOrEmpty(FullPath))
                    {
                        // "000001" is the not-found result from GetProcessFullPath and is passed
                        // straight back to the caller.
                        if (FullPath != "000001")
                        {
                            // On this path the raw xml is not checked by CheckString; it is only
                            // rewritten by RelaceXmlType and then passed as the command line.
                            xml = StartProcessHelper.RelaceXmlType(xml);
                            StartProcessHelper.LaunchChildProcess(FullPath, xml);
                            return "000000";
                        }

                        else
                            //检测位置信息返回值为“000001”后执行的代码
                            return "000001";


                    }
                    else
                        return "检测教学助手报错";
                }
            }
            catch (Exception ee)
            {
                // Any exception from the path lookup, the FileInfo calls or the launch ends here
                // as this fixed text, without logging.
                return "启动报错";
            }
        }
    }
}
