/*
 * Maps a resource type code to its Chinese display name. Codes are uppercased first, so "jl02"
 * returns "课件". A null or unrecognized code returns "未知" instead of throwing.
 */
using System;

namespace TeacherAssistant.Core.Utility
{
    /// <summary>
    /// 根据资源类别的ID返回类别类名称Name(如 教案)
    /// </summary>
    public class ResTypeNameByIdUtility
    {
        public static string GetTypeNameById(string id)
        {
            switch ((id??"").ToUpper())
            {
                case "JL01":
                    return "教案";
                case "JL23":
                    return "学案";
                case "JL02":
                    return "课件";
                case "JL04":
                    return "习题";
                case "JL06":
                    return "素材";
                case "JL25":
                    return "微课";
                case "JL13":
                    return "其他";
                default:
                    return "未知";
            }
        }
    }
}
