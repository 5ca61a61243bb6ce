/*
 * A Json.NET data item that holds one course id, mapped to the "courseId" key.
 */
using System.Windows;
using TeacherAssistant.Core;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Update;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Services
{
    public class CollectionResDownItem
    {
        [JsonProperty("courseId")]
        public string CourseId { get; set; }
    }
}
