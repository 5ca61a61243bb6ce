/*
 * Shows a paged reference document in a scroll viewer inside the courseware editor. Load builds a
 * PdfMaterialViewModel from a saved XML element, and Save writes it back with scroll offsets and
 * sizing flags added. The first Loaded event wires the view-model events, binds the control and
 * restores the scroll position; only after that are scroll changes copied into VM.X/Y. Left-drag
 * pans the view, and the zoom handlers keep a remembered centre point. Sizing tags "1" (width),
 * "2" (height) and "3" (both) drive AutoToSize. Remove, Load and ReleaseObject stop downloads and
 * network checks and free or rebuild page images.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Interface;

namespace TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View
{
	/// <summary>
	/// PdfMaterialControl.xaml 的交互逻辑
	/// </summary>
	public partial class PdfMaterialControl : UserControl, IElementControl, IParentControl, IGetResourceXml,IDeleteRelease, IImageControlLoadRemove
	{

		public event EventHandler<EventArgs> FullScreenBtnClick;

		/// <summary>
		/// The getter creates a new view model when DataContext is null, so VM is null only if
		/// DataContext holds some other type.
		/// </summary>
		public PdfMaterialViewModel VM
		{
			get
			{
				if (DataContext == null)
				{
					DataContext = new PdfMaterialViewModel();
				}
				return DataContext as PdfMaterialViewModel;
			}
			set { DataContext = value; }
		}

		private bool IsLoadFromXml = true;
		/// <summary>
		/// Centre to keep while zooming, as fractions of the content extent; (.5, .5) is the
		/// middle.
		/// </summary>
		private Point localPoint = new Point(.5, .5);
		public PdfMaterialControl()
		{
			InitializeComponent();


			PdfScrollViewer.ScrollChanged += PdfScrollViewer_ScrollChanged;

			this.Unloaded += PdfMaterialControl_Unloaded;
		}

		readonly double BookPageImageHeight = 1485;

		readonly double BookPageImageWidth = 1050;
		/// <summary>
		/// 控件被卸载
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PdfMaterialControl_Unloaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Until the first Loaded handler has run, scroll events are ignored so they cannot
		/// overwrite the X/Y read from XML.
		/// </summary>
		private void PdfScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if (IsLoadOver)
			{
				VM.X = PdfScrollViewer.HorizontalOffset;
				VM.Y = PdfScrollViewer.VerticalOffset;
			}

		}

		/// <summary>
		/// Requires DataContext to be a PdfMaterialViewModel; its own Save builds the element, and
		/// the attributes added here are the ones Load reads back.
		/// </summary>
		public XElement Save(XElement rawitem)
		{
			var curVM = (this.DataContext as PdfMaterialViewModel);
			var idd = curVM.Save();
			idd.Add(new XAttribute("X", VM.X));
			idd.Add(new XAttribute("Y", VM.Y));
			idd.Add(new XAttribute("AutoSize", VM.autoszie));
			idd.Add(new XAttribute("IsWidthAuto", VM.IsWidthAuto));
			idd.Add(new XAttribute("IsHeightAuto", VM.IsHeightAuto));
			idd.Add(new XAttribute("IsWidthHeightAuto", VM.IsWidthHeightAuto));
			return idd;
		}

		/// <summary>
		/// Requires FileName, PageNo and PageSize attributes and a DesignerCanvas in
		/// ParentDesignerCanvas to supply CoursewareID; int.Parse throws if PageNo or PageSize is
		/// missing or not a number.
		/// </summary>
		public IElementControl Load(XElement item, bool isEdited = false)
		{
			var control = this;
			var path = item.Attribute("FileName").Value;
			var vm = new PdfMaterialViewModel(path, (ParentDesignerCanvas as TeacherAssistant.CoursewareEditor.Core.DesignerCanvas).CoursewareID);
			vm.Visible = Visibility.Collapsed;
			vm.InterstitialName = "全屏";

			// A missing AutoSize attribute means false; Convert.ToBoolean accepts "True"/"false"
			// in any case and throws on other text.
			bool autosize = item.Attribute("AutoSize") != null && Convert.ToBoolean(item.Attribute("AutoSize").Value);

			vm.PageNo = int.Parse(item.Attribute("PageNo").Value);
			vm.pagesize = int.Parse(item.Attribute("PageSize").Value);
			vm.autoszie = control.IsAuto = autosize;
			if (!autosize)
			{
				// Scaln is read only in fixed-scale mode, so it must be present when AutoSize is
				// absent or false.
				vm.Scaln = double.Parse(item.Attribute("Scaln").Value);
				vm.ScalnXY = vm.Scaln;
			}
			control.DataContext = vm;


			{
				// Each flag is optional; a missing or unparsable value leaves the view model's
				// default.
				bool width;
				if ((item.Attribute("IsWidthAuto") != null))
				{
					width = false;
					if (bool.TryParse(item.Attribute("IsWidthAuto").Value, out width))
					{
						vm.IsWidthAuto = width;
					}
				}
				bool hight;
				if ((item.Attribute("IsHeightAuto") != null))
				{
					hight = false;
					if (bool.TryParse(item.Attribute("IsHeightAuto").Value, out hight))
					{

						vm.IsHeightAuto = hight;
					}
				}
				bool allsize;
				if ((item.Attribute("IsWidthHeightAuto") != null))
				{
					allsize = false;
					if (bool.TryParse(item.Attribute("IsWidthHeightAuto").Value, out allsize))
					{
						vm.IsWidthHeightAuto = allsize;
					}
				}
			}

			// The saved scroll position is restored only in fixed-scale mode.
			if (!autosize && item.Attribute("X") != null && item.Attribute("Y") != null)
			{
				vm.X = double.Parse(item.Attribute("X").Value);
				vm.Y = double.Parse(item.Attribute("Y").Value);
			}

			// Setting IsLoaded marks the view model as loaded, so a later Load() reloads with
			// LoadFromEdux instead of calling ReDownloadPage.
			vm.LoadFromEdux();
			vm.IsLoaded = true;
			IsLoadFromXml = false;
			return control;
		}

		#region IGetResourceXml – Member

		public string ResourceName
		{
			get { return "ReferenceMaterials"; }
		}

		/// <summary>
		/// Lists every file under ReferenceMaterials\&lt;pdfName&gt; recursively, as paths relative
		/// to the resource root. The list is empty if there is no view model or the folder is
		/// missing.
		/// </summary>
		List<String> IGetResourceXml.GetResourceXml()
		{
			List<String> list = new List<string>();
			var curVm = this.DataContext as PdfMaterialViewModel;
			if (curVm != null)
			{
				string path = RootPathConfig.GetResourcePath() + @"\ReferenceMaterials\" + curVm.pdfName;
				if (Directory.Exists(path))
				{
					var fileList = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
					// The length includes the trailing backslash, so root R with file
					// R\ReferenceMaterials\A\1.png yields ReferenceMaterials\A\1.png.
					var len = (RootPathConfig.GetResourcePath() + @"\").Length;
					for (var i = 0; i < fileList.Length; i++)
					{
						fileList[i] = fileList[i].Substring(len);
					}
					list.AddRange(fileList);
				}
			}

			return list;
		}

		#endregion

		#region IElementControl – ParentDesignerItem Member

		public FrameworkElement ParentDesignerItem { get; set; }

		#endregion

		public FrameworkElement ParentDesignerCanvas { get; set; }




		public void ScrollTo(double x, double y)
		{
			PdfScrollViewer.ScrollToHorizontalOffset(x);
			PdfScrollViewer.ScrollToVerticalOffset(y);
		}

		public bool IsAuto
		{
			set
			{
				VM.autoszie = value;
			}
		}


		private bool isDrag;

		private Point startPoint;

		/// <summary>
		/// Captures the mouse on whichever content is visible (the animation page if shown,
		/// otherwise the image view); startPoint is measured in that element's coordinates.
		/// </summary>
		private void PdfImageView_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				isDrag = true;
				if (AnimationPageContent.Visibility == Visibility.Visible)
				{
					startPoint = e.GetPosition(AnimationPageContent);
					AnimationPageContent.Cursor = Cursors.Hand;
					AnimationPageContent.CaptureMouse(); //要捕获鼠标,否则鼠标移出控件就触发不了MouseMove事件
				}
				else
				{
					startPoint = e.GetPosition(PdfImageViewContent);
					PdfImageViewContent.Cursor = Cursors.Hand;
					PdfImageViewContent.CaptureMouse(); //要捕获鼠标,否则鼠标移出控件就触发不了MouseMove事件
				}
			}
		}

		private void PdfImageView_OnMouseMove(object sender, MouseEventArgs e)
		{
			if (isDrag)
			{
				Point movePoint = new Point();
				if (AnimationPageContent.Visibility == Visibility.Visible)
				{
					movePoint = e.GetPosition(AnimationPageContent);
				}
				else
				{
					movePoint = e.GetPosition(PdfImageViewContent);
				}
				// The offset moves against the pointer, so dragging down 30 px lowers
				// VerticalOffset by 30 and the content follows the cursor.
				PdfScrollViewer.ScrollToVerticalOffset(PdfScrollViewer.VerticalOffset - movePoint.Y + startPoint.Y);
				PdfScrollViewer.ScrollToHorizontalOffset(PdfScrollViewer.HorizontalOffset - movePoint.X + startPoint.X);
			}
		}

		private void PdfImageView_OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			isDrag = false;
			if (AnimationPageContent.Visibility == Visibility.Visible)
			{
				AnimationPageContent.Cursor = Cursors.Arrow;
				AnimationPageContent.ReleaseMouseCapture();
			}
			else
			{
				PdfImageViewContent.Cursor = Cursors.Arrow;
				PdfImageViewContent.ReleaseMouseCapture();
			}
		}

		/// <summary>
		/// Like Remove, but it also drops both page bitmaps. Setting this Gid's flag to false is
		/// how the download thread is told to stop.
		/// </summary>
		public void ReleaseObject()
		{
			if (VM != null)
			{
				VM.LeftBitmapSource = null;
				VM.RightBitmapSource = null;
				if (VM.DownloadPageImagesThreadFlagDic != null)
				{
					if (VM.DownloadPageImagesThreadFlagDic.ContainsKey(VM.Gid))
						VM.DownloadPageImagesThreadFlagDic[VM.Gid] = false;
				}
				VM.StopCheckNetwork();
				VM.RemoveAllImage();
			}
		}

		/// <summary>
		/// Only clears the download flag; network checking and images are left as they are.
		/// </summary>
		public void StopDownloadThread()
		{
			if (VM.DownloadPageImagesThreadFlagDic != null)
			{
				if (VM.DownloadPageImagesThreadFlagDic.ContainsKey(VM.Gid))
					VM.DownloadPageImagesThreadFlagDic[VM.Gid] = false;
			}
		}

		#region 缩略图优化 用到的事件

		/// <summary>
		/// Frees page images and stops background work. Load() reverses it.
		/// </summary>
		public void Remove()
		{
			if (VM != null)
			{
				if (VM.DownloadPageImagesThreadFlagDic != null)
				{
					if (VM.DownloadPageImagesThreadFlagDic.ContainsKey(VM.Gid))
						VM.DownloadPageImagesThreadFlagDic[VM.Gid] = false;
				}
				VM.StopCheckNetwork();
				//获取释放所有图片的内存
				VM.RemoveAllImage();
			}
		}

		/// <summary>
		/// Rebuilds images and restarts network checking. A view model that never finished loading
		/// from XML downloads its pages again; otherwise it reloads with LoadFromEdux.
		/// </summary>
		public void Load()
		{
			if (VM != null)
			{
				VM.ReCreateAllImage();
				VM.StartCheckNetwork();
				if (!VM.IsLoaded)
				{
					VM.ReDownloadPage();
				}
				else
				{
					VM.LoadFromEdux();
				}
			}
		}

		#endregion

		/// <summary>
		/// Set once on the first Loaded event; it gates the one-time setup and the scroll-to-VM
		/// syncing.
		/// </summary>
		bool IsLoadOver = false;

		/// <summary>
		/// Loaded can fire again when the control re-enters the visual tree. Setup runs only the
		/// first time; unsubscribing before subscribing prevents duplicate handlers. Network
		/// checking and Load() run on every Loaded.
		/// </summary>
		private void PdfMaterialControl_OnLoaded(object sender, RoutedEventArgs e)
		{
			if (!IsLoadOver)
			{
				VM.FullScreenEvent -= VM_FullScreenEvent;
				VM.ExitFullScreenEvent -= VM_ExitFullScreenEvent;
				VM.FullScreenEvent += VM_FullScreenEvent;
				VM.ExitFullScreenEvent += VM_ExitFullScreenEvent;
				VM.SetBindControl(this);
				ScrollTo(VM.X, VM.Y);
				IsLoadOver = true;
			}
			VM.StartCheckNetwork();
			Load();
		}

		/// <summary>
		/// Installs the callback only if none is set. It reapplies the saved sizing modes in the
		/// order width, height, both, against the current ViewBorder size, then restores the scroll
		/// position.
		/// </summary>
		public void SetNotifyAction()
		{
			if (VM.NotifySetAutoSize == null)
			{
				VM.NotifySetAutoSize = () =>
				{
					if (VM.IsWidthAuto)
					{
						VM.autoszie = false;
						VM.AutoToSize(ViewBorder.ActualWidth, ViewBorder.ActualHeight, "1", true);
						VM.SetBindControl(this);                      
					}
					if (VM.IsHeightAuto)
					{
						VM.autoszie = false;
						VM.AutoToSize(ViewBorder.ActualWidth, ViewBorder.ActualHeight, "2", true);
						VM.SetBindControl(this);
					}
					if (VM.IsWidthHeightAuto)
					{
						VM.autoszie = true;
						VM.AutoToSize(ViewBorder.ActualWidth, ViewBorder.ActualHeight, "3", true);
						VM.SetBindControl(this);
					}
					// With no sizing flag set, the element stays at a fixed scale.
					if (!VM.IsWidthAuto && !VM.IsHeightAuto && !VM.IsWidthHeightAuto)
					{
						VM.autoszie = false;
					}
					ScrollTo(VM.X, VM.Y);
				};
			}
		}

		/// <summary>
		/// The RadioButton Tag selects the mode: "1" is width, "3" is both, and any other tag is
		/// treated as height. autoszie becomes true only for "3".
		/// </summary>
		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			var button = sender as RadioButton;
			string tag = button.Tag.ToString();
			VM.AutoToSize(ViewBorder.ActualWidth, ViewBorder.ActualHeight, tag, true);
			VM.SetBindControl(this);

			if (tag.Equals("3"))
			{
				VM.autoszie = true;
				VM.IsHeightAuto = false;
				VM.IsWidthAuto = false;
				VM.IsWidthHeightAuto = true;
				return;
			}
			else if (tag.Equals("1"))
			{
				VM.IsHeightAuto = false;
				VM.IsWidthAuto = true;
				VM.IsWidthHeightAuto = false;
			}
			else
			{
				VM.IsHeightAuto = true;
				VM.IsWidthAuto = false;
				VM.IsWidthHeightAuto = false;
			}
			VM.autoszie = false;
		}

		/// <summary>
		/// Reapplies the active sizing mode whenever the control resizes. Whole-fit takes
		/// precedence over the width and height flags.
		/// </summary>
		private void PdfMaterialControl_OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (VM.autoszie)
			{
				VM.AutoToSize(ViewBorder.ActualWidth, ViewBorder.ActualHeight, "3", false);
				VM.SetBindControl(this);
			}
			else
			{
				if (VM.IsWidthAuto)
				{
					VM.AutoToSize(ViewBorder.ActualWidth, ViewBorder.ActualHeight, "1", false);
					VM.SetBindControl(this);                 
				}
				if (VM.IsHeightAuto)
				{
					VM.AutoToSize(ViewBorder.ActualWidth, ViewBorder.ActualHeight, "2", false);
					VM.SetBindControl(this);             
				}
			}
		}

		/// <summary>
		/// True only between PreviewMouseDown and PreviewMouseUp on the zoom control. Only value
		/// changes made while the mouse is pressed on it clear the auto-size modes.
		/// </summary>
		bool IsValueChangeByManual = false;

		/// <summary>
		/// On each overflowing axis, the remembered fraction is scrolled to the view centre. For
		/// example, ExtentHeight 3000, localPoint.Y .5 and ViewportHeight 600 give 1500 - 300 =
		/// 1200.
		/// </summary>
		private void Scaln_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if(PdfScrollViewer.ExtentHeight > PdfScrollViewer.ViewportHeight)
			{
				double voffset = PdfScrollViewer.ExtentHeight * localPoint.Y -
								  PdfScrollViewer.ViewportHeight / 2;
				PdfScrollViewer.ScrollToVerticalOffset(voffset);
			}

			if(PdfScrollViewer.ExtentWidth > PdfScrollViewer.ViewportWidth)
			{
				double hoffset = PdfScrollViewer.ExtentWidth * localPoint.X -
								  PdfScrollViewer.ViewportWidth / 2;
				PdfScrollViewer.ScrollToHorizontalOffset(hoffset);
			}
			if(IsValueChangeByManual)
			{
				VM.autoszie = false;
				VM.IsHeightAuto = false;
				VM.IsWidthAuto = false;
				VM.IsWidthHeightAuto = false;
			}
		}

		private void Scaln_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{

			IsValueChangeByManual = true;
			// The fraction is the view centre over the extent; offset 400, viewport 600 and extent
			// 2000 give (400 + 300) / 2000 = .35. If either offset is zero, it falls back to the
			// middle.
			if (PdfScrollViewer.ContentHorizontalOffset != 0 && PdfScrollViewer.ContentVerticalOffset != 0)
			{
				double xProp = (PdfScrollViewer.ContentHorizontalOffset + PdfScrollViewer.ViewportWidth / 2) / PdfScrollViewer.ExtentWidth;
				double yProp = (PdfScrollViewer.ContentVerticalOffset + PdfScrollViewer.ViewportHeight / 2) / PdfScrollViewer.ExtentHeight;
				localPoint = new Point(xProp, yProp);
			}
			else
			{
				localPoint = new Point(.5, .5);
			}

		}

		private void Scaln_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			IsValueChangeByManual = false;
		}

		/// <summary>
		/// Entering and leaving full screen both raise FullScreenBtnClick with this control as
		/// sender, passing on the original EventArgs.
		/// </summary>
		void VM_ExitFullScreenEvent(object sender, EventArgs e)
		{
			if (FullScreenBtnClick != null)
				FullScreenBtnClick(this, e);
		}

		void VM_FullScreenEvent(object sender, EventArgs e)
		{
			if (FullScreenBtnClick != null)
				FullScreenBtnClick(this, e);
		}
	}
}
