/*
 * Holds a flat set of string settings that Json.NET reads and writes, with each JsonProperty
 * attribute fixing the JSON key for its property. Every member is a plain auto-property with no
 * logic, so values pass through unchanged. A key missing from the input leaves its property null.
 * The Serializable attribute also lets runtime serializers that require that marker process the
 * type.
 */
using Newtonsoft.Json;
using System;

namespace TeacherAssistant.Models
{
    [Serializable()]
    public class ClientInterfaceInfo
    {
        [JsonProperty("spaceVisitUrl")]
        public string SpaceVisitUrl { get; set; }

        [JsonProperty("workspaceUrl")]
        public string WorkspaceUrl { get; set; }

        [JsonProperty("userlogodomain")]
        public string Userlogodomain { get; set; }

        [JsonProperty("platformCode")]
        public string PlatformCode { get; set; }

        [JsonProperty("updateTime")]
        public string UpdateTime { get; set; }

        [JsonProperty("aam_url")]
        public string AAM_url { get; set; }

        [JsonProperty("aam_url_user")]
        public string AAM_url_user { get; set; }

        [JsonProperty("platformResTag")]
        public string PlatformResTag { get; set; }

        /// <summary>
        /// The key is spelled sercretType, so incoming JSON must use that exact spelling for
        /// SecretType to be filled.
        /// </summary>
        [JsonProperty("sercretType")]
        public string SecretType { get; set; }

        [JsonProperty("aam_usessionid_check")]
        public string Aam_Usessionid_Check { get; set; }

        [JsonProperty("check_msg")]
        public string Check_Msg { get; set; }

        [JsonProperty("check_msg_time")]
        public string Check_Msg_Time { get; set; }

        [JsonProperty("edu_user_experience")]
        public string Edu_User_Experience { get; set; }

        [JsonProperty("aam_url_queryClassStudentReq")]
        public string AAM_Url_QueryClassStudentReq { get; set; }

        /// <summary>
        /// The JSON key receiveTaskUrl differs from the property name: renaming the property keeps
        /// the JSON format, and editing the attribute changes it.
        /// </summary>
        [JsonProperty("receiveTaskUrl")]
        public string ReceiveTaskRewardUrl { get; set; }

        [JsonProperty("taskTotalscore")]
        public string TaskTotalscore { get; set; }

        /// <summary>
        /// As with ReceiveTaskRewardUrl, the property name and the key jfShopping are independent,
        /// and only the attribute decides the JSON name.
        /// </summary>
        [JsonProperty("jfShopping")]
        public string ScoreShopping { get; set; }

        [JsonProperty("taskListUrl")]
        public string TaskListUrl { get; set; }

        [JsonProperty("tempTicket")]
        public string TempTicket { get; set; }
        
        [JsonProperty("esekUrl")]
        public string EsekUrl { get; set; }

        [JsonProperty("login_url")]
        public string Login_Url { get; set; }

    }
}
