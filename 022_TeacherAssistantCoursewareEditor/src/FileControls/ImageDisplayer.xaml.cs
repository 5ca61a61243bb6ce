/*
 * A WPF user control that paints a file model's image as the stretched background of a canvas,
 * built each time the control loads, and offers a thumb for dragging the designer item that holds
 * it. Saving and resetting go through FileControlFactory with the courseware given at
 * construction. GetResourceXml reports the image's file name, and Remove detaches the canvas and
 * drops the image references. Load(XElement) returns null and Load() does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using Utils = TeacherAssistant.CoursewareEditor.CommonUtils.Utils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    /// <summary>
    /// ImageDisplayer.xaml 的交互逻辑
    /// </summary>
    public partial class ImageDisplayer : UserControl, INotifyPropertyChanged,IElementControl,ILoadControl,IResetFile,IParentControl, IGetResourceXml,IImageControlLoadRemove
    {
        private Canvas ImgCanvas;

        private BitmapImage Bitmap;

        private Courseware Course { get; set; }
     
        /// <summary>
        /// Frees the GDI handle that GetHbitmap creates in BitmapToBitmapSource.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);  

        /// <summary>
        /// When isPresenter is true the drag thumb is collapsed, so the item cannot be moved
        /// through it.
        /// </summary>
        public ImageDisplayer(Courseware course, bool isPresenter)
        {
            this.Course = course;
            InitializeComponent();
            // The image is built on Loaded rather than here because it comes from DataContext.
            Loaded += ImageDisplayer_Loaded;
            if (isPresenter)
                this.dragThumb.Visibility = Visibility.Collapsed;
        }

        void ImageDisplayer_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a FileModel data context builds a canvas; any other leaves the grid as it was.
            if (this.DataContext is FileModel)
            {
                FileModel fileModel = this.DataContext as FileModel;
                ImgCanvas = new Canvas();

                // InitImage returns null on failure, so the canvas is then created with no
                // background and shows nothing.
                ImgCanvas.Background = InitImage(fileModel.SourcePath);
                // Clearing first keeps a single canvas in the grid if Loaded fires again after the
                // control is re-added to the tree.
                this.grid.Children.Clear();
                this.grid.Children.Add(ImgCanvas);
            }
        }

        #region INotifyPropertyChanged接口

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps a handler removed between the null check and the call from
            // causing a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        /// <summary>
        /// BitmapSource位图和Bitmap相互转换的方法（BitmapImage，位图图像）
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        private BitmapSource BitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            // The handle from GetHbitmap is deleted right after conversion; without DeleteObject
            // each call would leak one GDI object.
            IntPtr ptr = bitmap.GetHbitmap();
            BitmapSource bs = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                     ptr,
                     IntPtr.Zero,
                     Int32Rect.Empty,
             System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(ptr);//释放掉
            return bs;
        }


        public XElement Save(XElement rawitem)
        {
            // The passed element is ignored; the factory builds the XML from this control and the
            // courseware.
            return FileControlFactory.SaveFileControl(this, Course);
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            return null;
        }

        public void LoadResource()
        {
            FileControlFactory.LoadResource(this);
        }

        public void ResetFile()
        {
            // The `as` casts yield null when the parents are unset or of other types.
            FileControlFactory.ResetFileControl(ParentDesignerItem as DesignerItem, DesignerItemType.IMAGE, ParentDesignerCanvas as DesignerCanvas, Course);
        }

        public FrameworkElement ParentDesignerItem { get; set; }

        public FrameworkElement ParentDesignerCanvas { get; set; }
        public string ResourceName
        {
            get
            {
                return "Resources";
            }
            
        }

        List<string> IGetResourceXml.GetResourceXml()
        {
            List<string> list = new List<string>();
            // A data context that is not IFileModel gives an empty list; otherwise only the name
            // is kept, e.g. "img/a.png" becomes "a.png".
            IFileModel model = DataContext as IFileModel;
            if (null != model)
                list.Add(Path.GetFileName(model.SourcePath));
            return list;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Remove()
        {
            if (ImgCanvas!=null)
            {
                // Removing the canvas from the grid and clearing its brush releases the image held
                // by the visual tree.
                this.grid.Children.Clear();
                ImgCanvas.Background = null;
                ImgCanvas = null;
            }
            if (Bitmap!=null)
            {
                Bitmap = null;
            }
           
        }

        public void Load()
        {

        }

        private ImageBrush InitImage(string filePath) 
        {
            try {
                 // Any exception while loading is logged with the path and swallowed.
                 BitmapImage image = Utils.PathToBitmapImage(filePath);
                 this.Bitmap = image;
                 // Stretch.Fill scales the image to the canvas size without keeping its aspect
                 // ratio.
                 return new ImageBrush(image) { Stretch = Stretch.Fill };
            }
            catch( Exception ) {
                Log.Info("此文件路径有问题:" + filePath);
                return null;
            }
        }

        void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Dragging moves the control only when its parent is a DesignerItem; otherwise the
            // delta is ignored.
            DesignerItem designerItem = this.Parent as DesignerItem;
            if (designerItem != null)
            {
                designerItem.SetControlLocation(designerItem, e);
            }
        }


    }
}
