/*
 * A WPF user control for a turntable teaching template, driven by a DialContentViewModel whose
 * items carry an image, audio, video and text. The constructor links the view model to the main
 * image grid and attaches delete-file menus. It leaves the canvas lookup, auto-play and image
 * restore until Loaded. Rotating the turntable changes the current item and the selection flags,
 * and title edits write the caption back to the item. Save and the static Load round-trip the view
 * model through data-contract XML, and GetResourceXml lists the checked media files. Remove,
 * ReleaseObject and StopAtPlayMode stop playback or release resources.
 */
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl;
using System;
using System.IO;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.Interface;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    public partial class DialControl : UserControl, IElementControl, IGetResourceXml, IPlayStop, IDeleteRelease, IImageControlLoadRemove, ITeachingTemplate
    {
        /// <summary>
        /// Set by Remove after view model resources are released, and cleared by Loaded after it
        /// redisplays the image, and by StopAtPlayMode.
        /// </summary>
        private bool IsRemoved = false;
        public DialControl(DialContentViewModel vm)
        {
            InitializeComponent();
            VM = vm;
            // The grid is given to the view model before ShowMainImage is called.
            VM.grid = this.imageMain;
            // Menu types 0, 1 and 2 choose which media path of the current item the delete command
            // removes: image, audio or video.
            imageMain.ContextMenu = CreateContextMune(0);
            Audio.ContextMenu = CreateContextMune(1);
            Video.ContextMenu = CreateContextMune(2);
            VM.ShowMainImage(VM.CurrentItem.ImagePath);
            // Parent is only available once the control sits in the visual tree, and Loaded can
            // fire again whenever the control is re-added.
            this.Loaded += (sender, e) =>
            {
                if (!vm.IsEditedMode)
                {
                    vm.GetCanFull();
                }
                InitVideoControl();
                if (VM != null)
                {
                    // Auto-rotation runs only when the view model asks for it and the control is
                    // not in edit mode.
                    this.Turntable.IsAutoPlayEnable = VM.AutoPlay && !VM.IsEditedMode;
                }
                // After a Remove released the view model, loading the control again shows the
                // current image again.
                if (IsRemoved)
                {
                    VM.ShowMainImage(VM.CurrentItem.ImagePath);
                    IsRemoved = false;
                }
            };
        }

        public BasicRichTextBox TitleBox
        {
            get
            {
                return this.TopTextBox;
            }
        }

        public DialContentViewModel VM { get; set; }

        private void InitVideoControl()
        {
            try
            {
                // The control expects to sit in a DesignerItem inside a DesignerCanvas. Otherwise
                // a null dereference is caught by the empty catch, and the players get no canvas.
                DesignerItem item = this.Parent as DesignerItem;
                DesignerCanvas canvas = item.Parent as DesignerCanvas;
                this.Video.Canvas = canvas;
                this.ViewVideo.Canvas = canvas;
                // Unsubscribing first keeps a single handler when Loaded runs more than once.
                item.Deleted -= this.item_Deleted;
                item.Deleted += this.item_Deleted;
                if (VM.IsEditedMode)
                {
                    // In edit mode the control registers itself in the courseware FileList, keyed
                    // by its type name and instance, and ContainsKey prevents duplicates on
                    // repeated loads.
                    KeyValuePair<string, UserControl> pair = new KeyValuePair<string, UserControl>(this.GetType().ToString(), this);
                    if (!VM.Course.CoursewareStaticList.FileList.ContainsKey(pair))
                        VM.Course.CoursewareStaticList.FileList.Add(pair, this.GetType().ToString());
                }
            }
            catch
            {

            }
        }
        private void item_Deleted(object sender, EventArgs e)
        {
            this.ReleaseObject();
        }
        /// <summary>
        /// Closes all four media players, and does not touch the view model.
        /// </summary>
        public void ReleaseObject()
        {
            this.Audio.ClosePlay();
            this.Video.ClosePlay();
            this.ViewAudio.ClosePlay();
            this.ViewVideo.ClosePlay();
        }
        private ContextMenu CreateContextMune(int type)
        {
            MenuItem removeFile = new MenuItem()
            {
                Padding = new Thickness(8, 4, 0, 0),
                Header = "删除文件",
                Icon = new Image()
                {
                    Width = 16,
                    Source = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Core;component/Images/Delete.png", UriKind.RelativeOrAbsolute))
                }
            };
            removeFile.Click += (sender, e) =>
            {
                // For the chosen media the path leaves ExistFileList, the file is deleted from
                // disk, and then the path is nulled. The image case also releases the view model,
                // and every case ends with Clear.
                if (VM.CurrentItem != null)
                {
                    if (type == 0)
                    {
                        VM.Course.CoursewareStaticList.ExistFileList.Remove(VM.CurrentItem.ImagePath);
                        DeleteFile(VM.CurrentItem.ImagePath);
                        VM.CurrentItem.ImagePath = null;
                        VM.ReleaseObject();
                    }
                    if (type == 1)
                    {
                        VM.Course.CoursewareStaticList.ExistFileList.Remove(VM.CurrentItem.AudioSource);
                        DeleteFile(VM.CurrentItem.AudioSource);
                        VM.CurrentItem.AudioSource = null;
                    }
                    if (type == 2)
                    {
                        VM.Course.CoursewareStaticList.ExistFileList.Remove(VM.CurrentItem.VideoSource);
                        DeleteFile(VM.CurrentItem.VideoSource);
                        VM.CurrentItem.VideoSource = null;
                    }
                    VM.CurrentItem.Clear();
                }
            };
            return new ContextMenu()
            {
                Items = { removeFile }
            };
        }
        /// <summary>
        /// Blank or null paths are skipped, and the catch rethrows, so a File.Delete failure
        /// propagates to the menu click handler.
        /// </summary>
        private void DeleteFile(string path)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialShow.Visibility = Visibility.Visible;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.VM.CurrentItem.AudioCommand.Execute(null);
        }
        private void video_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            VM.CurrentItem.VideoCommand.Execute(null);
        }

        private void ModeChangeClick(object sender, RoutedEventArgs e)
        {
            // The Button sender also stops the view-side players, while any sender pauses Audio
            // and stops Video.
            if (sender is Button) // 点击切换页面按钮
            {
                ViewAudio.StopPlay();
                ViewVideo.StopPlay();
            }
            Audio.Pause();
            Video.StopPlay();
        }

        private void TurntableControl_OnRotationCompletedEvent(object sender, EventArgs e)
        {
            // Toggled on every completed rotation.
            VM.ContinuPaly = !VM.ContinuPaly;
            TurntableControl contorl = sender as TurntableControl;
            if (contorl != null)
            {
                VM.CurrentItem = contorl.SelectedItem as DialItem;
                if (VM.ItemsSource != null)
                {
                    // Only the new current item ends up selected, so with three items and the
                    // second reached, the flags become false, true, false.
                    VM.ItemsSource.ToList().ForEach(x => { x.IsSelected = (x == VM.CurrentItem); });
                }
                // Each watermark shows only when its box text trims to empty.
                this.TitleTextBox.ShowWatermak = string.IsNullOrWhiteSpace(this.GetText(this.TitleTextBox));
                this.TemText.ShowWatermak = string.IsNullOrWhiteSpace(this.GetText(this.TemText));
                this.DescriptionTextBox.ShowWatermak = string.IsNullOrWhiteSpace(this.GetText(this.DescriptionTextBox));
            }
        }
        private void TitleTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            BasicRichTextBox tb = sender as BasicRichTextBox;
            if (tb != null)
            {
                DialItem model = tb.DataContext as DialItem;
                if (model != null)
                {
                    string text = GetText(tb);
                    // Empty or whitespace text stores the placeholder caption "请先添加标题", so the
                    // caption set here is never blank.
                    model.Caption = string.IsNullOrWhiteSpace(text) ? "请先添加标题" : text;
                }
            }
        }

        private string GetText(BasicRichTextBox box)
        {
            // TextRange.Text ends a paragraph with a line break, and Trim drops it so a box with
            // only an empty paragraph counts as empty.
            TextRange range = new TextRange(box.Document.ContentStart, box.Document.ContentEnd);
            return range.Text.Trim();
        }

        private void DeleteText(object sender, RoutedEventArgs e)
        {
            if (VM.CurrentItem != null)
            {
                VM.CurrentItem.Clear();
            }
        }

        /// <summary>
        /// The rawitem argument is ignored, and the result is the root of the serialized view
        /// model, which the static Load reads back.
        /// </summary>
        public XElement Save(XElement rawitem)
        {
            return XDocument.Parse(TeachingTemplateSerializeHelper.SerializeDataContractToXml(VM, typeof(DialContentViewModel))).Root;
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            // Delegates with this control's Course and returns a new control rather than updating
            // this one.
            return Load(item, this.VM.Course, isEdited);
        }
        public static IElementControl Load(XElement item, Courseware course, bool isEdited = false)
        {
            DialContentViewModel vm=TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(item.ToString(), typeof(DialContentViewModel)) as DialContentViewModel;
            if (vm != null)
            {
                vm.Course = course;
                // Relinks each deserialized item to its parent view model and recalculates its
                // default size.
                vm.ItemsSource.ToList().ForEach(x => { x.DialContent = vm; x.UpdateDefualtSize(); });
                vm.IsEditedMode = isEdited;
                // After loading, edit mode and play mode are always opposites.
                vm.IsPlayMode = !isEdited;

                // With at least one item and no current item deserialized, the first item becomes
                // current and is refreshed, while with zero items CurrentItem is left as read.
                if (vm.ItemsSource.Count > 0)
                {
                    if (vm.CurrentItem == null)
                    {
                        vm.CurrentItem = vm.ItemsSource[0];
                    }
                    vm.CurrentItem.Refresh();
                }
            }
            return new DialControl(vm) { DataContext = vm };
        }

        public string ResourceName
        {
            get { return "Resources"; }
        }
        /// <summary>
        /// Returns file names only, with all checked, existing images first, then audio, then
        /// video. File.Exists is false for null, so cleared paths are skipped, and duplicate names
        /// are kept.
        /// </summary>
        public List<string> GetResourceXml()
        {
            List<string> result = new List<string>();
            VM.ItemsSource.Where(x => x.ImageCheck && File.Exists(x.ImagePath))
                .ToList()
                .ForEach(x =>
                {
                    result.Add(Path.GetFileName(x.ImagePath));
                });
            VM.ItemsSource.Where(x => x.AudioCheck && File.Exists(x.AudioSource))
                .ToList()
                            .ForEach(x =>
                            {
                                result.Add(Path.GetFileName(x.AudioSource));
                            });
            VM.ItemsSource.Where(x => x.VideoCheck && File.Exists(x.VideoSource))
                .ToList()
                .ForEach(x =>
                {
                    result.Add(Path.GetFileName(x.VideoSource));
                });
            return result;
        }
        /// <summary>
        /// Stops all four players and auto-rotation, and clears IsRemoved so the next Loaded does
        /// not redisplay the image.
        /// </summary>
        public void StopAtPlayMode()
        {
            this.ViewAudio.StopPlay();
            this.ViewVideo.StopPlay();
            this.Audio.Pause();
            this.Video.StopPlay();
            this.Turntable.IsAutoPlayEnable = false;
            this.IsRemoved = false;
        }
        public bool CanDelete
        {
            get
            {
                return true;
            }
        }

        public void Remove()
        {
            // Guarded so VM.ReleaseObject runs once until Loaded or StopAtPlayMode clears the
            // flag.
            if (!IsRemoved)
            {
                VM.ReleaseObject();
                IsRemoved = true;
            }
        }

        public void Load()
        {
        }
        public string GetInterfaceName()
        {
            return this.GetType().Name;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            int index = 0;
            // GetAllImage returns the images and sets index through ref to the position the modal
            // ZoomOutNew viewer starts at.
            var arr = this.VM.GetAllImage(ref index);
            ZoomOutNew zoomOut = new ZoomOutNew(arr, index, "转盘", true);
            zoomOut.ShowDialog();
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the Audio and Video players the same size as the grid.
            this.Audio.Width = e.NewSize.Width;
            this.Audio.Height = e.NewSize.Height;
            this.Video.Width = e.NewSize.Width;
            this.Video.Height = e.NewSize.Height;
        }
    }
}
