/*
 * Shows a linked courseware file as an icon with its display name beneath. Setting mPath picks the
 * icon from the file extension and fills the name text and its tooltip. A double-click opens the
 * file with its associated program. Dragging moves the parent designer item, and saving and
 * resource loading go through FileControlFactory with the owning Courseware. The class also
 * reports the file name of its bound file model as a resource name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.Xml.Linq;
using System.Diagnostics;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using System.Drawing;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    /// <summary>
    /// OtherSourceDisplay.xaml 的交互逻辑
    /// 这里没有继承BaseDesigner类，因为控件没有旋转和裁剪功能
    /// </summary>
    public partial class OtherSourceDisplay : UserControl,IElementControl,ILoadControl,IParentControl,IGetResourceXml
    {
        private Courseware Course;
        public string FileName = string.Empty;
        public string _mPath;
        public OtherSourceDisplay(Courseware course)
        {
            this.Course = course;
            InitializeComponent();
            // Long names wrap and end in a word ellipsis instead of spilling past the control.
            filename.TextWrapping = TextWrapping.Wrap;
            filename.TextTrimming = TextTrimming.WordEllipsis;
        }
        public string mControlName
        {
            get;
            set;
        }

        public string mPath
        {
            get
            {
                return this._mPath;
            }
            set
            {
                // A null value keeps the previous path, but the icon, name and tooltip below are
                // still rebuilt from that stored path.
                if (value != null)
                {
                    this._mPath = value;
                }
                PART_Text.Source = GetIcon(this._mPath);
                // The display name is only derived while FileName is empty, so a name set before
                // the path is kept.
                if (FileName == string.Empty)
                {
                    FileName = getFileName(this._mPath);
                }
                // The tooltip carries the full name at a 160 px wrapping width, since the visible
                // text may be cut off by the ellipsis.
                TextBlock tb = new TextBlock() { Text = FileName, MaxWidth = 160, TextWrapping = TextWrapping.Wrap };
                this.filename.ToolTip = tb;
                this.filename.Text = FileName;
            }
        }

        private string getFileName(string path)
        {
            string name = System.IO.Path.GetFileName(path);
            if(name.LastIndexOf("@")>0)
            {
                return name.Substring(0, name.LastIndexOf("@")) + System.IO.Path.GetExtension(path);
            }
            return name;
        }

        public static ImageSource GetIcon(string fileName)
        {
            string extension = System.IO.Path.GetExtension(fileName);
            // The match is case-sensitive, so ".DOCX" or ".PDF" fall through to the shell icon in
            // the default branch.
            switch (extension)
            {
                case ".doc":
                case ".docx":
                    return new BitmapImage(new Uri("../../Images/Document/doc.png", UriKind.Relative));
                case ".xls":
                case ".xlsx":
                    return new BitmapImage(new Uri("../../Images/Document/excel.png", UriKind.Relative));
                case ".pps":
                    return new BitmapImage(new Uri("../../Images/Document/pps.png", UriKind.Relative));
                case ".ppt":
                case ".pptx":
                    return new BitmapImage(new Uri("../../Images/Document/ppt.png", UriKind.Relative));
                case ".pdf":
                    return new BitmapImage(new Uri("../../Images/Document/pdf.png", UriKind.Relative));
                case ".txt":
                    return new BitmapImage(new Uri("../../Images/FileType/txt.png", UriKind.Relative));
                default:
                    // Other types take the icon Windows associates with the file;
                    // Icon.ExtractAssociatedIcon reads the actual file, so the path has to exist
                    // on disk.
                    Icon icon = Icon.ExtractAssociatedIcon(fileName);
                    return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new Int32Rect(0, 0, icon.Width, icon.Height), BitmapSizeOptions.FromEmptyOptions());
            }
        }

        private System.Windows.Point oldPoint = new System.Windows.Point();
        private bool isMove = false;
        private void PART_Text_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click opens the file; a single click does nothing here.
            if (e.ClickCount == 2)
            {
                try
                {
                   // Starts the file through its shell association. If that throws, for instance
                   // when no program is registered, the catch shows the Windows "Open With" dialog
                   // for the same path.
                   Process.Start(this.mPath);
                }
                catch
                {
                    Process.Start("rundll32.exe", "shell32,OpenAs_RunDLL " + this.mPath);
                }
            }
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem desItem = this.ParentDesignerItem as DesignerItem;
            // The control moves only when its parent is a DesignerItem with the drag decorator
            // shown.
            if (desItem!=null && desItem.ShowDragDecorator)
            {
                desItem.SetControlLocation(desItem, e);
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 20 px of the control's width unused by the name text, and clamps at 0 so a
            // narrow control never gives a negative width.
            filename.Width = Math.Max(0, e.NewSize.Width - 20);
        }

        public System.Xml.Linq.XElement Save(System.Xml.Linq.XElement rawitem)
        {
            return FileControlFactory.SaveFileControl(this, Course);
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            throw new NotSupportedException();
        }

        public void LoadResource()
        {
            FileControlFactory.LoadResource(this);
        }

        public FrameworkElement ParentDesignerItem
        {
            set;
            get;
        }


        public FrameworkElement ParentDesignerCanvas
        {
            set;
            get;
        }

        public string ResourceName
        {
            get { return "Resources"; }
        }

        List<string> IGetResourceXml.GetResourceXml()
        {
            List<string> names = new List<string>();
            // Returns an empty list when the DataContext is not an IFileModel; otherwise it
            // returns just the file name of SourcePath, without its folder.
            IFileModel file = this.DataContext as IFileModel;
            if (file!=null)
            {
               names.Add(System.IO.Path.GetFileName(file.SourcePath));
            }
            return names;
        }

        
    }
}
