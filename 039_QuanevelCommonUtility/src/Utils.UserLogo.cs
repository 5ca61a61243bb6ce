using System;
using System.IO;
using System.Windows.Media.Imaging;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Utility
{
    public static partial class Utils
    {
        /// <summary>
        /// The user's head picture from its stored bytes; null when the bytes are no image.
        /// </summary>
        public static BitmapImage GetUserLogo(byte[] bytes)
        {
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(bytes);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return null;
            }
        }
    }
}
