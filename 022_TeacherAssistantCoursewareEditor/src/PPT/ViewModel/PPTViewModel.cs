using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using Microsoft.Office.Core;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.PageManager;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PPT.View
{
    /// <summary>
    /// Data of a PPT element: the presentation file, its slides exported as pictures under
    /// RootPath\PPTPic\&lt;PicDir&gt; (PicDir is the file name without dots, the name the save
    /// step keeps), and the slide shown. A file watcher re-exports the pictures when the
    /// presentation is changed outside.
    /// </summary>
    public class PPTViewModel : ObservableObject
    {
        private const string PowerPointClassId = "91493441-5A91-11CF-8700-00AA0060263B";

        private readonly string fileName;
        private readonly Courseware course;
        private readonly bool isPresent;
        private int pageSize;
        private int pageNo;
        private FileSystemWatcher watcher;
        private Image slideImage;
        private bool buttonsHooked;
        private Visibility isImage = Visibility.Collapsed;
        private Visibility isImageDefault = Visibility.Visible;

        public Grid grid;
        public string PptName;
        public string PicDir;
        public Func<bool, bool> KillPPTFunc;

        public PPTViewModel(string fileName, Courseware course, int pageSize, int pageNo, bool isPresent)
        {
            this.fileName = fileName;
            this.course = course;
            this.pageSize = pageSize;
            this.pageNo = pageNo;
            this.isPresent = isPresent;
            PicDir = Path.GetFileName(fileName).Replace(".", "");
        }

        private string PicPath
        {
            get { return Path.Combine(RootPathConfig.RootPath, "PPTPic", PicDir); }
        }

        /// <summary>Slide pictures are shown; setting it Visible hides the default view.</summary>
        public Visibility IsImage
        {
            get { return isImage; }
            set
            {
                isImage = value;
                isImageDefault = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                Notify("IsImage");
                Notify("IsImageDefault");
            }
        }

        /// <summary>The default (icon and name) view is shown; setting it Visible hides the pictures.</summary>
        public Visibility IsImageDefault
        {
            get { return isImageDefault; }
            set
            {
                isImageDefault = value;
                isImage = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                Notify("IsImage");
                Notify("IsImageDefault");
            }
        }

        public bool IsPPTImageExist
        {
            get { return GetPictures().Length > 0; }
        }

        private string[] GetPictures()
        {
            if (!Directory.Exists(PicPath))
            {
                return new string[0];
            }
            return Directory.GetFiles(PicPath, "*.png")
                .OrderBy(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out int n) ? n : int.MaxValue)
                .ToArray();
        }

        /// <summary>
        /// Shows the slide pictures, exporting them through PowerPoint first when there are none
        /// (or isFindPath is false, which forces a new export). Without PowerPoint the default
        /// view stays.
        /// </summary>
        public void ShowPic(Func<bool, bool> killPPT, bool isFindPath = true)
        {
            if (!isFindPath || !IsPPTImageExist)
            {
                ExportPictures(killPPT);
            }
            LoadImg();
            StartWatcher();
        }

        private void ExportPictures(Func<bool, bool> killPPT)
        {
            PowerPoint.Presentation presentation = null;
            try
            {
                if (Directory.Exists(PicPath))
                {
                    Directory.Delete(PicPath, true);
                }
                Directory.CreateDirectory(PicPath);
                presentation = GetPowerPoint(false);
                for (int i = 1; i <= presentation.Slides.Count; i++)
                {
                    presentation.Slides[i].Export(Path.Combine(PicPath, i + ".png"), "PNG");
                }
            }
            catch (Exception ex)
            {
                Log.Error("PPT转换图片失败", ex);
                if (killPPT != null && GetPptProcessCount() > 0)
                {
                    killPPT(false);
                }
            }
            finally
            {
                if (presentation != null)
                {
                    presentation.Close();
                }
            }
        }

        /// <summary>Shows slide pageNo (kept within the pictures there are).</summary>
        public void LoadImg()
        {
            string[] pictures = GetPictures();
            pageSize = pictures.Length;
            if (pictures.Length == 0 || grid == null)
            {
                IsImageDefault = Visibility.Visible;
                return;
            }
            pageNo = Math.Max(0, Math.Min(pageNo, pictures.Length - 1));
            if (slideImage == null)
            {
                slideImage = new Image { Stretch = Stretch.Uniform };
                grid.Children.Insert(0, slideImage);
            }
            slideImage.Source = Utils.PathToBitmapImage(pictures[pageNo]);
            HookButtons();
            IsImage = Visibility.Visible;
        }

        private void HookButtons()
        {
            if (buttonsHooked)
            {
                return;
            }
            buttonsHooked = true;
            foreach (Button button in grid.Children.OfType<Button>())
            {
                if (button.Name == "btnPre")
                {
                    button.Click += (s, e) => Turn(-1);
                }
                else if (button.Name == "btnNext")
                {
                    button.Click += (s, e) => Turn(1);
                }
            }
        }

        private void Turn(int step)
        {
            int target = pageNo + step;
            if (target < 0 || target >= pageSize)
            {
                return;
            }
            pageNo = target;
            LoadImg();
        }

        public XElement Save()
        {
            return new XElement("PPT",
                new XAttribute("FileName", Path.GetFileName(fileName)),
                new XAttribute("PageSize", pageSize),
                new XAttribute("PageNo", pageNo),
                new XAttribute("PptName", PptName ?? ""));
        }

        /// <summary>Same element as Save, but the file is named after the original courseware file.</summary>
        public XElement Copy()
        {
            XElement element = Save();
            if (!string.IsNullOrEmpty(PptName))
            {
                element.SetAttributeValue("FileName", PptName);
            }
            return element;
        }

        private void StartWatcher()
        {
            if (isPresent || watcher != null || !File.Exists(fileName))
            {
                return;
            }
            watcher = new FileSystemWatcher(Path.GetDirectoryName(fileName), Path.GetFileName(fileName));
            watcher.NotifyFilter = NotifyFilters.LastWrite;
            watcher.Changed += (s, e) =>
            {
                Application app = Application.Current;
                if (app != null)
                {
                    app.Dispatcher.BeginInvoke(new Action(() => ShowPic(KillPPTFunc, false)));
                }
            };
            watcher.EnableRaisingEvents = true;
        }

        public void StopWatcher()
        {
            if (watcher != null)
            {
                watcher.EnableRaisingEvents = false;
                watcher.Dispose();
                watcher = null;
            }
        }

        public void ReleaseObject()
        {
            StopWatcher();
            if (slideImage != null)
            {
                slideImage.Source = null;
                if (grid != null)
                {
                    grid.Children.Remove(slideImage);
                }
                slideImage = null;
            }
        }

        /// <summary>Keeps a copy of the presentation before it is edited.</summary>
        public void FileBackup()
        {
            if (File.Exists(fileName))
            {
                File.Copy(fileName, fileName + ".bak", true);
            }
        }

        public int GetPptProcessCount()
        {
            return Process.GetProcessesByName("powerpnt").Length;
        }

        /// <summary>Opens the presentation in PowerPoint (throws where PowerPoint is not installed).</summary>
        public PowerPoint.Presentation GetPowerPoint(bool withWindow)
        {
            PowerPoint.Application application = (PowerPoint.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(PowerPointClassId)));
            return application.Presentations.Open(fileName, MsoTriState.msoFalse, MsoTriState.msoFalse, withWindow ? MsoTriState.msoTrue : MsoTriState.msoFalse);
        }
    }
}
