using System.Configuration;

namespace TeacherAssistant.Core.Utility
{
    /// <summary>
    /// The address that relative picture addresses (portraits) are put after: appSettings "ImageUrl".
    /// </summary>
    public static class ImageHelper
    {
        public static string ImageUrl
        {
            get { return ConfigurationManager.AppSettings["ImageUrl"]; }
        }
    }
}
