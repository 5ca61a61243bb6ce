/*
 * Declares the HTTP/JSON service contract: an install check, one call that stores a string and one
 * that reads it back, and one call that takes a launch request and starts a local program. The
 * WebGet and WebInvoke templates set the relative URL of each operation.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace WcfJudgeService
{
    /// <summary>
    /// The UriTemplate values, not the method names, decide the request paths. Renaming a method
    /// keeps its URL, but editing a template changes it for every client.
    /// </summary>
    [ServiceContract]  
    public interface IJudgeService
    {        
        /// <summary>
        /// 判断老师端有没有安装
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "TeacherAssistant",
            ResponseFormat = WebMessageFormat.Json)]
        string IsInstalled();
        /// <summary>
        /// 保存用户数据,用来跨域调用
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SaveUserData",
            ResponseFormat = WebMessageFormat.Json)]
        void SaveUserData(string param);

        /// <summary>
        /// Read side of SaveUserData. JudgeService returns the last saved string only while a
        /// TeacherAssistant process is running, and an empty string otherwise.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QueryUserData",
            ResponseFormat = WebMessageFormat.Json)]
        string QueryUserData();

        /// <summary>
        /// 传入xml数据检验参数正确性
        /// 调用本地componet安装登陆教师端
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "StartProgram?xml={xml}",
         RequestFormat = WebMessageFormat.Json,
         ResponseFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        string CheckAndStartProgram(string xml);
        
    }
}
