/*
 * Holds one image for a classroom resource and builds WPF Image controls for its full picture and
 * its thumbnail on demand. The constructor stores the resource and makes sure the shared temp
 * folder exists. DownLoadThumbnail then points ImagePath and ThumbnailPath at local files: either
 * the resource's own files, or copies fetched into a per-id temp folder. Each path setter discards
 * the matching cached Image and raises change notifications, so the next read of ContentImage or
 * ContentImageThumbnail rebuilds it through GetImage and ReadImgFromFile. RelaseContentImage and
 * RelaseAllImage clear those caches to drop the loaded bitmaps.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility;
using TeacherAssistant.Models.Classroom;
using TeacherAssistant.Core;
using System.Net;
using System.Drawing.Imaging;

namespace TeacherAssistant.Modules.Classroom.InnerView
{
    public class ImageItem : NotifyBase, IDisposable
    {
        /// <summary>
        /// These are shown until real files are set. ReadImgFromFile recognises these exact strings
        /// and loads them from application resources.
        /// </summary>
        private const string _ThumbnailPathDefault = @"/Images/ImageBtn/课堂-板书-默认图片-小.png";
        private const string _ImagePathDefault = @"/Images/ImageBtn/课堂-板书-默认图片.png";


        private string _ThumbnailPath = _ThumbnailPathDefault;
        public string ThumbnailPath
        {
            get
            {
                return _ThumbnailPath;
            }
            set
            {
                // Only a path to an existing file is kept. Any other value leaves the current
                // path, yet the notifications below still fire and the cached thumbnail is still
                // discarded, so bindings reload from whichever path remains.
                if (File.Exists(value))
                {
                    _ThumbnailPath = value;
                }
                RaisePropertyChanged("ThumbnailPath");
                // Clearing Source and the cache forces ContentImageThumbnail to build a fresh
                // Image on its next read.
                if (this._contentImageThumbnail != null)
                {
                    this._contentImageThumbnail.Source = null;
                    this._contentImageThumbnail = null;
                }
                this.RaisePropertyChanged("ContentImageThumbnail");
            }
        }

        private string _ImagePath = _ImagePathDefault;
        public string ImagePath
        {
            get
            {
                return _ImagePath;
            }
            set
            {
                // Same rule as ThumbnailPath: a path to a missing file is ignored, but the cached
                // full image is still dropped and rebuilt on the next access.
                if (File.Exists(value))
                {
                    _ImagePath = value;
                }
                RaisePropertyChanged("ImagePath");
                if (this._contentImage != null)
                {
                    this._contentImage.Source = null;
                    this._contentImage = null;
                }
                this.RaisePropertyChanged("ContentImage");
            }
        }
        public Image _contentImage;
        public Image ContentImage
        {
            get
            {
                // Built lazily from _ImagePath and cached until ImagePath is set or a release
                // method clears it. If loading fails, the Image still exists with a null Source.
                if (this._contentImage == null)
                {
                    _contentImage = null;
                    _contentImage = GetImage(_ImagePath);
                }
                return this._contentImage;
            }
        }

        public Image _contentImageThumbnail;
        public Image ContentImageThumbnail
        {
            get
            {
                // Built lazily from _ThumbnailPath and cached the same way as ContentImage.
                if (this._contentImageThumbnail == null)
                {
                    _contentImageThumbnail = null;
                    _contentImageThumbnail = GetImage(_ThumbnailPath);
                }
                return this._contentImageThumbnail;
            }
        }
         
        private ClassRoomResourceItem _ResourceItem;
        public ClassRoomResourceItem ResourceItem
        {
            get
            {
                return _ResourceItem;
            }
            set
            {
                _ResourceItem = value;
            }
        }

        private bool _isLoading = false;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
            }
        }

        #region "初始化相关"

        public ImageItem(ClassRoomResourceItem item)
        {
            ResourceItem = item;
            // Ensures the shared temp root exists before per-id download folders are built under
            // it.
            if (!Directory.Exists(ClassroomTaskInfo2.TempFolder))
            {
                Directory.CreateDirectory(ClassroomTaskInfo2.TempFolder);
            }
        }
        public void Dispose()
        { 
        }
        public void DownLoadThumbnail(string id, bool isLocal)
        {
            // Local mode needs the resource's thumbnail file to exist. If it is missing, neither
            // path changes and the default images remain.
            if (isLocal)
            {
                //教师使用本地图片
                if (File.Exists(ResourceItem.ThumbnailPath))
                {
                    ImagePath = ResourceItem.ResourcePath;
                    ThumbnailPath = ResourceItem.ThumbnailPath;
                }
            }
            else
            {
                //课堂下载到temp目录，组织目录是课程Id
                var tempfolder = Path.Combine(ClassroomTaskInfo2.TempFolder, id, "BoardWritings");
                // Downloaded files live at TempFolder/id/BoardWritings/ResourceId, with the
                // thumbnail beside them under the same name plus ".tmb". For example, ResourceId
                // "r1" gives the files r1 and r1.tmb.
                var filename = Path.Combine(tempfolder, this.ResourceItem.ResourceId);
                var filename_tmb = filename + ".tmb";
                // Both files must already exist for the cache to be reused. If either is missing,
                // the download runs again and overwrites them.
                if (File.Exists(filename) && File.Exists(filename_tmb))
                {
                    ImagePath = filename;
                    ThumbnailPath = filename_tmb;
                }
                else
                {
                    // The download goes to a .tmp file first, so the final names are only written
                    // after DownloadFile returns.
                    string tmpfile = filename + ".tmp";
                    if (!Directory.Exists(tempfolder))
                    {
                        Directory.CreateDirectory(tempfolder);
                    }
                    Action downloadImage = () =>
                    {
                        //下载图片
                        WebClient client = new WebClient();
                        //覆盖已存在的。需要注意
                        client.DownloadFile(new Uri(ResourceItem.ThumbnailPath, UriKind.RelativeOrAbsolute), tmpfile);

                        // The single downloaded file becomes the full image. ImageHelper.PicSized
                        // is given 100, 75 and JPEG to write the .tmb thumbnail from it, and then
                        // the temp file is removed.
                        File.Copy(tmpfile, filename, true);
                        ImageHelper.PicSized(tmpfile, filename_tmb, 100, 75, System.Drawing.Imaging.ImageFormat.Jpeg);

                        File.Delete(tmpfile);
                    };
                    // The paths are assigned only in this callback, and only when the action
                    // finished without error or cancellation. Otherwise any partly written outputs
                    // are deleted, so a later call does not treat them as a valid cache, and the
                    // item keeps its default images.
                    AsyncHelper.DoAsync(downloadImage, (r) =>
                    {
                        if (r.Error == null && !r.Cancelled)
                        {
                            ImagePath = filename;
                            ThumbnailPath = filename_tmb;
                        }
                        else
                        {
                            try {
                                // Cleanup errors are swallowed. A leftover file is reused later
                                // only if both outputs survive.
                                if (File.Exists(filename)) File.Delete(filename);
                                if (File.Exists(filename_tmb)) File.Delete(filename_tmb);
                            }
                            catch { }

                        }
                    });
                }
            }
        }
 

        #endregion
        /// <summary>
        /// Returns null for an empty name, a missing file other than a default image, or any load error.
        /// </summary>
        protected BitmapImage ReadImgFromFile(string imageName)
        {
            BitmapImage image = null;
            try
            {
                if (string.IsNullOrEmpty(imageName))
                {
                    return null;
                }
                if (System.IO.File.Exists(imageName))
                {
                    image = imageName.PathToBitmapImageUri();
                }
                else if (imageName == _ImagePathDefault || imageName == _ThumbnailPathDefault)
                {
                    // Reached only when a default path is not an existing file. It is then
                    // resolved as a pack URI into the application's resources.
                    image = new BitmapImage(new Uri("pack://application:,,," + imageName, UriKind.Absolute));
                }
            }
            catch (Exception)
            {
            }
            return image;
        }
 
        /// <summary>
        /// Drops only the full-size Image; the thumbnail stays cached. No change notification is
        /// raised, so a rebuild happens only on a later read of ContentImage.
        /// </summary>
        public void RelaseContentImage()
        {
            if (this._contentImage != null)
            {
                this._contentImage.Source = null;
                this._contentImage = null;
            }
        }
        /// <summary>
        /// Releases the thumbnail, then the full image through RelaseContentImage.
        /// </summary>
        public void RelaseAllImage()
        {
            if (this._contentImageThumbnail != null)
            {
                this._contentImageThumbnail.Source = null;
                this._contentImageThumbnail = null;
            }
            this.RelaseContentImage();
        }

        /// <summary>
        /// Uniform stretch keeps the picture's aspect ratio. Source is null when ReadImgFromFile
        /// cannot load the path.
        /// </summary>
        private Image GetImage(string path)
        {
            Image image = new Image();
            image = new Image();
            image.Stretch = System.Windows.Media.Stretch.Uniform;
            image.Source = ReadImgFromFile(path);
            return image;

        }
    }
}
