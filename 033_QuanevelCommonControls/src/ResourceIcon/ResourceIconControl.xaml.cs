/*
 * Draws an icon for one or more file types given as a comma-separated Type string. Setting Type
 * runs TypeChangedCallBack, which maps each entry to an icon name through GetTypeFileName and
 * keeps up to four distinct names in their original order. AddIcon then rebuilds rootGrid from
 * those names. One name shows a single image taken from the Size folder; two to four names show
 * 24-pixel images tiled in a Size-by-Size square over a bordered background. Size has an empty
 * change callback, so it takes effect only on the next Type change and has to be set before Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Controls.ResourceIcon
{
    /// <summary>
    /// 资源图标
    /// </summary>
    public partial class ResourceIconControl : Grid
    {
        #region "private field"

        /// <summary>
        /// 资源图标路径
        /// </summary>
        string path = "pack://application:,,,/Quanevel.Common.Controls;Component/Image/{0}/{1}.png";
        /// <summary>
        /// The folder is fixed at 24. This path is used for the small images in the multi-icon
        /// layouts, whatever Size is.
        /// </summary>
        string pathLettle = "pack://application:,,,/Quanevel.Common.Controls;Component/Image/24/{0}.png";

        #endregion

        #region "public field"
        public ResourceIconControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 资源图标大小依赖属性
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size",
            typeof(int),
            typeof(ResourceIconControl),
            new PropertyMetadata(48, new PropertyChangedCallback(SizeChangedCallBack)));

       /// <summary>
       /// The "none" default does not invoke the callback, so nothing is built until Type is set.
       /// </summary>
       public static readonly DependencyProperty TypeProperty =DependencyProperty.Register("Type", typeof(string), typeof(ResourceIconControl),new PropertyMetadata("none", TypeChangedCallBack));
        #endregion

        #region "private method"

        /// <summary>
        /// 大小改变
        /// </summary>
        /// <param name="d">依赖对象</param>
        /// <param name="e">参数</param>
        private static void SizeChangedCallBack(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Chooses the image folder for a single icon and sets the square's width and height for
        /// composite icons; changing it alone does not rebuild the icon.
        /// </summary>
        public int Size
        {
            get
            {
                return (int)GetValue(SizeProperty);
            }
            set
            {
                this.SetValue(SizeProperty, value);
            }
        }

        /// <summary>
        /// 资源图标类型改变
        /// </summary>
        /// <param name="d">依赖对象</param>
        /// <param name="e">属性参数</param>
        private static void TypeChangedCallBack(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ResourceIconControl icon = d as ResourceIconControl;
            // A null Type becomes "". That splits into one empty entry, which yields the single
            // default icon.
            var val = (e.NewValue == null ? "" : e.NewValue);
            icon.InitControl(val.ToString());
        }
        /// <summary>
        /// 初始化系统资源图标
        /// </summary>
        /// <param name="type">资源文件类型</param>
        private void InitControl(string type)
        {
            List<string>  exList = this.GetIconTypes(type);
            this.AddIcon(exList);
        }

        /// <summary>
        /// Background tile for the composite layouts. It spans two columns and two rows so it sits
        /// behind every cell, and it is added to rootGrid first so the images draw over it.
        /// </summary>
        private Rectangle getRectangle()
        {
            Rectangle obj = new Rectangle();
            obj.Fill = new SolidColorBrush(Colors.White);
            obj.Stroke = new SolidColorBrush(Color.FromArgb(255, 226, 231, 235));
            obj.StrokeThickness = 1d;
            obj.SetValue(Grid.ColumnSpanProperty, 2);
            obj.SetValue(Grid.RowSpanProperty, 2);
            return obj;
        }

        /// <summary>
        /// Loads the 24-pixel variant; Stretch.None keeps the image at its natural size instead of
        /// filling the cell.
        /// </summary>
        private Image GetLettleImge2(string iconType)
        {
            return new Image()
            {
                Stretch = Stretch.None,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Source = new BitmapImage(new Uri(string.Format(this.pathLettle, iconType), UriKind.RelativeOrAbsolute))
            };
        }

        /// <summary>
        /// 根据资源文件类型获取图标
        /// </summary>
        /// <param name="type">资源文件类型</param>
        /// <returns>图标名称</returns>
        private string GetTypeFileName(string type)
        {
            string result = "";
            try
            {
                // Null or whitespace-only entries use the default icon.
                if (type == null || type.Trim().Length < 1)
                {
                    type = "default";
                }
                // Dots are removed so ".docx" and "docx" match alike, and ToUpper makes matching
                // case-insensitive. Surrounding spaces are kept, so an entry like " pdf" after a
                // comma falls to default.
                type = type.Replace(".", "");
                switch (type.ToUpper())
                {
                    case "DOC":
                    case "DOCX":
                        result = "word";
                        break;
                    case "EDU":
                    case "EDUX":
                        result = "edu";
                        break;
                    case "XLS":
                    case "XLSX":
                        result = "xls";
                        break;
                    case "HTML":
                        result = "html";
                        break;
                    case "PNG":
                    case "JPG":
                    case "BMP":
                    case "GIF":
                        result = "pic";
                        break;
                    case "MP3":
                    case "WMA":
                    case "WAV":
                    case "M4A":
                        result = "music";
                        break;
                    case "PDF":
                        result = "pdf";
                        break;
                    case "PPT":
                    case "PPTX":
                        result = "ppt";
                        break;
                    case "TXT":
                        result = "txt";
                        break;
                    case "SWF":
                        result = "swf";
                        break;
                    case "AVI":
                    case "WMV":
                    case "RM":
                    case "RMVB":
                    case "3GP":
                    case "MPG":
                    case "MP4":
                    case "FLV":
                    case "MOV":
                    case "ASF":
                        result = "video";
                        break;
                    case "ZIP":
                    case "7Z":
                        result = "zip";
                        break;
                    case "RAR":
                        result = "rar";
                        break;
                    // ToUpper leaves this non-Latin key unchanged, so it matches only as written.
                    case "导学":
                        result = "prelearn";
                        break;
                    case "EXE":
                        result = "exe";
                        break;
                    // Unknown extensions and "FILE" share the default icon.
                    case "FILE":
                        result = "default";
                        break;
                    case "MESSAGE":
                        result = "message";
                        break;
                    case "MIXING":
                        result = "mixingext";
                        break;
                    default:
                        result = "default";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and falls back to "default", so the caller always receives
                // a name to build from.
                Log.Error("资源图标初始化错误");
                Log.Error(ex);
                result = "default";
            }
            return result;
        }
        #endregion

        #region public method
        /// <summary>
        /// 复制一个图标
        /// </summary>
        /// <returns></returns>
        public ResourceIconControl CopyControl()
        {
            // Initializer assignments run in order, so Size is set before Type and the copy is
            // built at the same size.
            return new ResourceIconControl() { Size = this.Size ,Type=this.Type};
        }

        /// <summary>
        /// 资源图标的类型
        /// </summary>
        public string Type
        {
            get { return (string)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }
        #endregion

        private List<string> GetIconTypes(string resourcExts)
        {
            // Example: "doc,docx,pdf" maps to word, word, pdf; the duplicate is skipped, giving
            // [word, pdf]. Split returns at least one element, so the list is never empty.
            string[] exts = resourcExts.Split(',');
            List<string> iconList = new List<string>();
            foreach (string ext in exts)
            {
                string tName = this.GetTypeFileName(ext);
                if (!iconList.Contains(tName))
                {
                    iconList.Add(tName);
                }
                // Checked after each add, so the list holds at most four names and any later
                // entries are ignored; four is the most cells the layouts use.
                if (iconList.Count >= 4)
                {
                    break;
                }
            }
            return iconList;
         }

        #region 合成多个图标


        private void AddIcon(List<string> iconList)
        {
            // Removes the children, rows, columns and any fixed size left by the previous Type, so
            // switching from a composite to a single icon does not keep the old square.
            this.rootGrid.Children.Clear();
            this.rootGrid.ColumnDefinitions.Clear();
            this.rootGrid.RowDefinitions.Clear();
            this.rootGrid.ClearValue(FrameworkElement.WidthProperty);
            this.rootGrid.ClearValue(FrameworkElement.HeightProperty);
            // A single name uses the full-size image from the Size folder, and the grid stays
            // sized by its content.
            if (iconList.Count == 1)
            {
                var obj = new Image()
                {
                Stretch = Stretch.None,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Source = new BitmapImage(new Uri(string.Format(this.path,this.Size, iconList[0]), UriKind.RelativeOrAbsolute))
                };

                this.rootGrid.Children.Add(obj);
            }
            else if (iconList.Count == 2)
            {
                // Two names give a square of side Size with two equal columns; the images sit
                // against the centre line with a 2-pixel gap on each side.
                this.rootGrid.Width = this.Size;
                this.rootGrid.Height = this.Size;
                this.rootGrid.ColumnDefinitions.Clear();

                this.rootGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) });
                this.rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var topRightImage = GetLettleImge2(iconList[0]);
                topRightImage.HorizontalAlignment = HorizontalAlignment.Right;
                topRightImage.Margin = new Thickness(0, 0, 2, 0);

                var bottomLeftImage = GetLettleImge2(iconList[1]);
                bottomLeftImage.HorizontalAlignment = HorizontalAlignment.Left;
                bottomLeftImage.Margin = new Thickness(2, 0, 0, 0);
                bottomLeftImage.SetValue(Grid.ColumnProperty, 1);
                this.rootGrid.Children.Add(this.getRectangle() );
                this.rootGrid.Children.Add(topRightImage);
                this.rootGrid.Children.Add(bottomLeftImage);
         
            }
            else if (iconList.Count == 3)
            {
                // Three names fill the top-left, top-right and bottom-left cells of a 2-by-2 grid,
                // each aligned toward the centre with 2-pixel gaps; the bottom-right cell stays
                // empty.
                this.rootGrid.Width = this.Size;
                this.rootGrid.Height = this.Size;
                this.rootGrid.ColumnDefinitions.Clear();
                this.rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                this.rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                this.rootGrid.RowDefinitions.Clear();
                this.rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                this.rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                Image topRightImage = GetLettleImge2(iconList[0]);
                topRightImage.HorizontalAlignment = HorizontalAlignment.Right;
                topRightImage.VerticalAlignment = VerticalAlignment.Bottom;
                topRightImage.Margin = new Thickness(0, 0, 2, 2);
                Image topLeftImage = GetLettleImge2(iconList[1]);
                topLeftImage.SetValue(Grid.ColumnProperty, 1);
                topLeftImage.HorizontalAlignment = HorizontalAlignment.Left;
                topLeftImage.VerticalAlignment = VerticalAlignment.Bottom;
                topLeftImage.Margin = new Thickness(2, 0, 0, 2);
                Image bottomRightImage = GetLettleImge2(iconList[2]);
                bottomRightImage.SetValue(Grid.ColumnProperty, 0);
                bottomRightImage.SetValue(Grid.RowProperty, 1);
                bottomRightImage.HorizontalAlignment = HorizontalAlignment.Right;
                bottomRightImage.VerticalAlignment = VerticalAlignment.Top;
                bottomRightImage.Margin = new Thickness(0, 2, 2, 0);
              

                this.rootGrid.Children.Add(this.getRectangle());
                this.rootGrid.Children.Add(topRightImage);
                this.rootGrid.Children.Add(topLeftImage);
                this.rootGrid.Children.Add(bottomRightImage);
 
            }
            else if (iconList.Count > 3)
            {
                // Four names fill all the cells in reading order: first top-left, second
                // top-right, third bottom-left, fourth bottom-right, each pushed toward the
                // centre.
                this.rootGrid.Width = this.Size;
                this.rootGrid.Height = this.Size;
                this.rootGrid.ColumnDefinitions.Clear();
                this.rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                this.rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                this.rootGrid.RowDefinitions.Clear();
                this.rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                this.rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                Image topRightImage = GetLettleImge2(iconList[0]);
                topRightImage.HorizontalAlignment = HorizontalAlignment.Right;
                topRightImage.VerticalAlignment = VerticalAlignment.Bottom;
                topRightImage.Margin = new Thickness(0, 0, 2, 2);

                Image topLeftImage = GetLettleImge2(iconList[1]);
                topLeftImage.SetValue(Grid.ColumnProperty, 1);
                topLeftImage.HorizontalAlignment = HorizontalAlignment.Left;
                topLeftImage.VerticalAlignment = VerticalAlignment.Bottom;
                topLeftImage.Margin = new Thickness(2, 0, 0, 2);

                Image bottomRightImage = GetLettleImge2(iconList[2]);
                bottomRightImage.SetValue(Grid.ColumnProperty, 0);
                bottomRightImage.SetValue(Grid.RowProperty, 1);
                bottomRightImage.HorizontalAlignment = HorizontalAlignment.Right;
                bottomRightImage.VerticalAlignment = VerticalAlignment.Top;
                bottomRightImage.Margin = new Thickness(0, 2, 2, 0);

                Image bottomLeftImage = GetLettleImge2(iconList[3]);
                bottomLeftImage.SetValue(Grid.ColumnProperty, 1);
                bottomLeftImage.SetValue(Grid.RowProperty, 1);
                bottomLeftImage.HorizontalAlignment = HorizontalAlignment.Left;
                bottomLeftImage.VerticalAlignment = VerticalAlignment.Top;
                bottomLeftImage.Margin = new Thickness(2, 2, 0, 0);

            

                // The background goes in first so the four images render on top of it.
                this.rootGrid.Children.Add(this.getRectangle());
                this.rootGrid.Children.Add(topRightImage);
                this.rootGrid.Children.Add(topLeftImage);
                this.rootGrid.Children.Add(bottomRightImage);
                this.rootGrid.Children.Add(bottomLeftImage);
            }
        }
        #endregion
    }
}
