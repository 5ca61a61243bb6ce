/*
 * Opens a presentation through PowerPoint COM automation, records its version, slide size, slide
 * count and the application caption, and later closes the presentation and shuts the application
 * down. The file also holds brush helpers and plain data classes for pages, shapes and animations.
 * The constructor starts the application, opens the file and sets every property, so the
 * properties and IsWps only have meaning after it returns. Close then releases the presentation
 * and the application. ShapeInfo, PageInfo and AnimationParas are data holders whose fields
 * callers fill in.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Quanevel.Common.User32Helper;
using Quanevel.Common.Utility.Logger;
using Application = Microsoft.Office.Interop.PowerPoint.Application;

namespace Quanevel.Common.Office
{
    public class PowerPointInfo
    {
        /// <summary>
        /// powerpojnt
        /// </summary>
        private Application application;

        /// <summary>
        /// 通过构造函数初始化类
        /// </summary>
        /// <param name="fileName">ppt文件路径</param>
        public PowerPointInfo(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }

            FileName = fileName;
            // The COM object is created from a fixed CLSID and cast to the interop Application
            // type. Open is called with read-only, untitled and with-window all false, so the file
            // opens editable and without a window, and the application keeps running until Close.
            application = (Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));
            Presentation = application.Presentations.Open(fileName, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoFalse);
            // The version string must parse as a number under the invariant culture, or the
            // constructor throws after the application has already started.
            Version = double.Parse(application.Version, CultureInfo.InvariantCulture);
            PowerPointVersion = GetPowerPointVersion(application.Version);

            SlideWidth = Presentation.PageSetup.SlideWidth;
            SlideHeight = Presentation.PageSetup.SlideHeight;
            SlideCount = Presentation.Slides.Count;
            Caption = application.Caption;

            // IsWps reads Caption, so this log must stay after Caption is assigned.
            Log.Info("当前PPT使用环境是：" + (IsWps() ? "WPS" : "Office"));
        }

        public void SaveAsPDF(string file)
        {
            Presentation.SaveAs(file, PpSaveAsFileType.ppSaveAsPDF);
        }

        /// <summary>
        /// 获取ppt的版本信息
        /// </summary>
        private PowerPointVersion? GetPowerPointVersion(string version)
        {
            // The checks run in order and test substrings. "14.0" gives PowerPoint2010, and any
            // version string without "11", "12", "14" or "15", such as "16.0", gives null.
            PowerPointVersion? result = null;
            if (version.Contains("11"))
            {
                result = Office.PowerPointVersion.PowerPoint2003;
            }
            else if (version.Contains("12"))
            {
                result = Office.PowerPointVersion.PowerPoint2007;
            }
            else if (version.Contains("14"))
            {
                result = Office.PowerPointVersion.PowerPoint2010;
            }
            else if (version.Contains("15"))
            {
                result = Office.PowerPointVersion.PowerPoint2013;
            }
            return result;
        }

        public Presentation Presentation { get; private set; }

        public string FileName { get; private set; } 

        public double SlideHeight { get; private set; }

        public double SlideWidth { get; private set; }

        public PowerPointVersion? PowerPointVersion { get; private set; }

        public int SlideCount { get; private set; }

        public double Version { get; private set; }

        public string Caption { get; private set; }

        /// <summary>
        /// 关闭环境
        /// </summary>
        public void Close()
        {
            try
            {
                if (IsWps())
                {
                    // Under WPS the presentation is first marked as saved, so closing it does not
                    // treat changes made through automation as unsaved.
                    Presentation.Saved = MsoTriState.msoTrue;
                }
                if (Presentation != null)
                {
                    Presentation.Close();
                    Presentation = null;
                }
                if (application != null)
                {
                    // The window handle and its process are read before Quit, while the application
                    // can still answer. The process is killed afterwards in case Quit
                    // leaves it running.
                    var pptHwnd = application.HWND;
                    int processId;
                    User32Manage.GetWindowThreadProcessId(new IntPtr(pptHwnd), out processId);
                    var process = processId > 0 ? Process.GetProcessById(processId) : null;
                    application.Quit();
                    if (process != null && !process.HasExited)
                    {
                        process.Kill();
                    }

                    application = null;
                }
            }
            catch (Exception ex)
            {
                Log.Error("关闭PPT异常", ex);
            }
        }

        /// <summary>
        /// 判断当前环境是office还是wps
        /// </summary>
        public bool IsWps()
        {
            // The comparison ignores case because of ToUpper. It uses the caption captured in the
            // constructor.
            return Caption.ToUpper().Contains("WPS");
        }

        /// <summary>
        /// 获取slide背景
        /// </summary>
        /// <param name="bgColor">原来的色彩</param>
        /// <param name="transparency">背景色彩的浓度：0-1之间</param>
        /// <returns>最终获取背景后的色彩</returns>
        public static System.Windows.Media.Brush GetSlideBackground(int bgColor, float transparency)
        {
            // Blends the colour toward white: each channel is 255·t + c·(1 − t), truncated to a
            // byte. With red 200 and t 0.5: 127.5 + 100 = 227.5, which becomes 227. t 0 keeps the
            // colour and t 1 gives white. FromWin32 reads bgColor as a COLORREF with red in the
            // low byte, and alpha stays 255.
            float colorScale = 1 - transparency;
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(bgColor);
            byte R = (byte)(255 * transparency + color.R * colorScale);
            byte G = (byte)(255 * transparency + color.G * colorScale);
            byte B = (byte)(255 * transparency + color.B * colorScale);

            return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, R, G, B));
        }

        /// <summary>
        /// 根据颜色和透明度获取画刷
        /// </summary>
        public static System.Windows.Media.Brush GrbToBrush(int rgb, float transparency = 0)
        {
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(rgb);
            // Transparency becomes alpha as (1 − t)·255, truncated, so 0 gives 255 (opaque) and
            // 0.25 gives 191. Transparency does not blend the colour channels here.
            return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)((1 - transparency) * 255), color.R, color.G, color.B));
        }

        /// <summary>
        /// 获取列表中的所有shape
        /// </summary>
        public List<Shape> GetSlideAllShapes(Microsoft.Office.Interop.PowerPoint.Shapes shapes)
        {
            // Copies the COM collection into a list. If enumeration fails, the shapes read before
            // the failure stay in the returned list and the error is logged.
            List<Shape> list = new List<Shape>();
            try
            {
                foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in shapes)
                {
                    list.Add(shape);
                }
            }
            catch (Exception ex)
            {
                Log.Error("解析PPT文件中的元素出现异常", ex);
            }
            return list;
        }
    }

    public class ShapeInfo
    {
        /// <summary>
        /// 如果还是GroupShape的话，说明存在嵌套结构，要对进行解析
        /// </summary>
        public ShapeInfo GroupShape = null;

        public string ShapeID { get; set; }

        public string ShapeType { get; set; }

        public List<AnimationParas> AnimationParasList = new List<AnimationParas>();

        public int OrderIndex = 100000;

        public ShapePropertys Propertys = null;

        /// <summary>
        /// Holds content of any type added through Add. The element types are left to callers.
        /// </summary>
        public List<object> Values = new List<object>();

        public void Add(object value)
        {
            Values.Add(value);
        }

    }

    public class PageInfo
    {
        /// <summary>
        /// background color type, value is Solid or Image
        /// </summary>
        public string BackgroundType = null;

        /// <summary>
        /// background color transparency.If BackgroundType value is Solid Transparency may be NaN.
        /// </summary>
        public float Transparency;

        /// <summary>
        /// Backgound color value
        /// </summary>
        public int Rgb;

        /// <summary>
        /// background image path
        /// </summary>
        public string BackgroundImage = null;

        public List<ShapeInfo> ShapeList = new List<ShapeInfo>();

        public List<AnimationParas> AnimationParasList = new List<AnimationParas>();

        /// <summary>
        /// Set once per instance from a new GUID, so every PageInfo gets its own identifier.
        /// </summary>
        public readonly string PageGuid = Guid.NewGuid().ToString();
    }

    public class AnimationParas
    {
        /// <summary>
        /// shape名字
        /// </summary>
        public string ShapeID = null;

        public string GroupID = null;

        /// <summary>
        /// 动画名称
        /// </summary>
        public string Name = null;

        /// <summary>
        /// 动画方向
        /// </summary>
        public string Direction = null;

        /// <summary>
        /// 动画时长
        /// </summary>
        public double Duration = 0;

        /// <summary>
        /// 是否是单击触发动画
        /// </summary>
        public int ClickType = 0;

        public List<string> GroupList = null;

        public int Exit = 0;

        public int OrderIndex = 10000;
    }

}
