using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// A courseware theme in the new-courseware window (AddBeiKeView): a default, local or online
    /// theme, or (IsNormalItem false) the last item that loads the next page of online themes.
    /// </summary>
    public class ThemesModel : NotifyBase
    {
        private BitmapImage _showBitmapImage;
        private Visibility _showTip = Visibility.Visible;
        private string _showName;
        private bool _isDownloading;
        private bool _isDownloadError;
        private bool _isDownloaded;
        private bool _isNormalItem = true;
        private bool _isCurrentPageLoadOver = true;

        public string ThemeId { get; set; }
        public string SubjectId { get; set; }
        /// <summary>The thumbnail's path or address.</summary>
        public string ShowImage { get; set; }
        /// <summary>Where the theme's package is downloaded from; empty for a local theme.</summary>
        public string ThemeDownloadUri { get; set; }
        /// <summary>The position of a default theme's thumbnail ("-1" when none).</summary>
        public string ThemeIndex { get; set; }
        public bool IsOnlineThemeLoaded { get; set; }
        public DateTime ItemPressTime { get; set; }
        public DateTime ItemDoubleClickTime { get; set; }
        public bool IsGetDClickTime { get; set; }

        public BitmapImage ShowBitmapImage
        {
            get { return _showBitmapImage; }
            set { _showBitmapImage = value; RaisePropertyChanged(); }
        }

        /// <summary>The "loading" text over the thumbnail, collapsed once the image is there.</summary>
        public Visibility ShowTip
        {
            get { return _showTip; }
            set { _showTip = value; RaisePropertyChanged(); }
        }

        public string ShowName
        {
            get { return _showName; }
            set { _showName = value; RaisePropertyChanged(); }
        }

        public bool IsDownloading
        {
            get { return _isDownloading; }
            set { _isDownloading = value; RaisePropertyChanged(); }
        }

        public bool IsDownloadError
        {
            get { return _isDownloadError; }
            set { _isDownloadError = value; RaisePropertyChanged(); }
        }

        public bool IsDownloaded
        {
            get { return _isDownloaded; }
            set { _isDownloaded = value; RaisePropertyChanged(); }
        }

        public bool IsNormalItem
        {
            get { return _isNormalItem; }
            set { _isNormalItem = value; RaisePropertyChanged(); }
        }

        /// <summary>On the last item: false when loading the page of online themes failed (retry shown).</summary>
        public bool IsCurrentPageLoadOver
        {
            get { return _isCurrentPageLoadOver; }
            set { _isCurrentPageLoadOver = value; RaisePropertyChanged(); }
        }
    }

    /// <summary>
    /// A default theme as the themes' name file lists it (id, thumbnail index, name).
    /// </summary>
    public class ThemesNameClass
    {
        public string id { get; set; }
        public string index { get; set; }
        public string name { get; set; }
    }
}
