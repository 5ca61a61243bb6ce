/*
 * Builds a PowerPoint presentation from courseware page descriptions, and separately writes a PDF
 * from a list of page images. ExportCoursewareToPPT goes through the pages in order, creating or
 * reusing one slide per page. It places each item as a text box, picture, media, Flash, line or H5
 * picture, then hands the new shape to SetLink and LoadAnimation. Text boxes are filled with the
 * plain text first; ExportText then finds each run inside that text and styles it through
 * SetStyleForText. The scale and page-id list are copied into instance fields at the start of an
 * export and read later while text is styled, so one instance should not run two exports at once.
 * Both exports log failures, delete the part-written output, return false, and remove a temporary
 * folder when they finish.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using List = System.Windows.Documents.List;
using ListItem = System.Windows.Documents.ListItem;
using Paragraph = System.Windows.Documents.Paragraph;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using TextRange = Microsoft.Office.Interop.PowerPoint.TextRange;

namespace Quanevel.Common.Office
{
    /// <summary>
    /// Holds per-export state (presentation, font scale, page-id list, output path), so each export
    /// call overwrites what the previous one left behind.
    /// </summary>
    public class ExportPowerPoint
    {
        /// <summary>
        /// Native lookup of the ProgID registered for a COM class id; InsertFlash uses it to find
        /// the control name to pass to AddOLEObject.
        /// </summary>
        [DllImport("Ole32.dll")]
        static extern long ProgIDFromCLSID([In] ref Guid clsid, [MarshalAs(UnmanagedType.LPWStr)] out string lplpszProgID);


        /// <summary>
        /// Lazily builds the folder path under the application base directory and creates the
        /// folder on every read if it is missing, so a read never returns a path that did not exist
        /// at that moment.
        /// </summary>
        public static string TempFolder
        {

            get
            {
                if (string.IsNullOrEmpty(tempFolder))
                {
                    tempFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempCourseWare");
                }

                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }
                return tempFolder;
            }
        }

        /// <summary>
        /// Backing field for TempFolder; it is set once per process and then reused.
        /// </summary>
        private static string tempFolder;

        /// <summary>
        /// Taken from the PowerPointInfo passed to ExportCoursewareToPPT; all slide work in this
        /// class goes through it.
        /// </summary>
        private Presentation Presentation;
        /// <summary>
        /// Multiplier applied to every run's font size in SetStyleForText; for example, a 24 pt run
        /// with scale 0.75 becomes 18 pt.
        /// </summary>
        private double scale = 0;
        /// <summary>
        /// Receives the alpha fraction from GetTransparency on each fill or border call; it is
        /// overwritten each time and never read across items.
        /// </summary>
        private double Transparency = 0;

        private string Exportpath = string.Empty;

        /// <summary>
        /// Page ids in slide order; SetStyleForText turns a page link into a slide number from an
        /// id's position in this list.
        /// </summary>
        private List<string> PageGuidList = new List<string>();
        /// <summary>
        /// Class id handed to the Windows class lookup in InsertFlash.
        /// </summary>
        public const string CLSID_Flash = "D27CDB6E-AE6D-11cf-96B8-444553540000";

        /// <summary>
        /// Returns true after saving to powerPointInfo.FileName and closing. On any failure outside
        /// a single item, it closes, logs, deletes the file at the export path and returns false.
        /// Items that throw are logged and skipped without stopping the export. The TempFolder
        /// parameter hides the static property, so the finally block removes the folder the caller
        /// passed, not the static one.
        /// </summary>
        public bool ExportCoursewareToPPT(List<ItemPageInfo> PageInfoList, PowerPointInfo powerPointInfo, string TempFolder, double Scale, List<string> pageGuidList)
        {
            try
            {
                // These fields must be set before any item is placed, because SetStyleForText
                // reads scale and PageGuidList while text is being styled.
                scale = Scale;
                PageGuidList = pageGuidList;
                Exportpath = powerPointInfo.FileName;
                Presentation = powerPointInfo.Presentation;

                //清除第一页默认存在的元素
                if (Presentation.Slides.Count > 0)
                {
                    // Shapes are copied into a list before any are deleted, because deleting while
                    // enumerating the COM collection would shift the remaining indexes under the
                    // loop.
                    List<Microsoft.Office.Interop.PowerPoint.Shape> shapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                    foreach (Microsoft.Office.Interop.PowerPoint.Shape item in Presentation.Slides[1].Shapes)
                    {
                        shapes.Add(item);
                    }
                    foreach (var item in shapes)
                    {
                        item.Delete();
                    }
                }

                // Page i maps to 1-based slide i + 1.
                for (int i = 0; i < PageInfoList.Count; i++)
                {
                    var pageinfo = PageInfoList[i];
                    // A blank slide is inserted at position i + 1 until the slide count equals the
                    // page count. For example, with one existing (cleared) slide and three pages,
                    // slides are inserted at 1 and 2, and page 3 reuses the original slide, which
                    // has moved to position 3.
                    if (Presentation.Slides.Count != PageInfoList.Count)
                    {
                        Presentation.Slides.Add(i + 1, PpSlideLayout.ppLayoutBlank);
                    }

                    var slide = Presentation.Slides[i + 1];
                    //页面动画
                    switch (pageinfo.PageAniName)
                    {
                        // Three transition names are matched by exact string; any other value,
                        // including null, gets no transition.
                        case "淡入":
                            slide.SlideShowTransition.EntryEffect = PpEntryEffect.ppEffectFadeSmoothly;
                            break;
                        case "缩放":
                            slide.SlideShowTransition.EntryEffect = PpEntryEffect.ppEffectWarpIn;
                            break;
                        case "推入":
                            slide.SlideShowTransition.EntryEffect = PpEntryEffect.ppEffectPushUp;
                            break;
                        default:
                            slide.SlideShowTransition.EntryEffect = PpEntryEffect.ppEffectNone;
                            break;
                    }

                    // The slide must stop following the master background, or the picture fill
                    // below would not show on it.
                    slide.FollowMasterBackground = MsoTriState.msoFalse;
                    //背景
                    slide.Background.Fill.UserPicture(pageinfo.BackgroundImagePath);

                    //控件排序
                    var itemList = pageinfo.ItemList.OrderBy(f => f.OrderIndex).ToList();

                    // The 1-based position of the next shape on this slide. It relies on the slide
                    // starting with no shapes and on each Add call appending at the end, so
                    // slide.Shapes[index] is always the shape just added.
                    int index = 1;

                    foreach (var item in itemList)
                    {
                        try
                        {
                            ItemPropertys property = new ItemPropertys();
                            // The freshly constructed object is replaced right away by the item's
                            // own property object.
                            property = item.ItemProperty;

                            //元素类型
                            var type = item.ItemType;
                            switch (type)
                            {
                                case "Text":
                                    {
                                        //控件类型                      
                                        var ItemTextProperty = item.ItemTextProperty;
                                        // Whitespace-only text adds no shape. The decrement is
                                        // cancelled by the increment after the switch, so index is
                                        // unchanged.
                                        if (ItemTextProperty.Text.Trim().Length == 0)
                                        {
                                            index--;
                                            break;
                                        }

                                        TextRange Current = null;

                                        // Left, Top, Width and Height come straight from the item
                                        // properties, in points.
                                        slide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal
                                                                                        , property.Left
                                                                                        , property.Top
                                                                                        , property.Width
                                                                                        , property.Height);

                                        // The shape is read back by index rather than from
                                        // AddTextbox's return value, which is why index must stay
                                        // in step with the slide's shape count.
                                        Current = slide.Shapes[index].TextFrame.TextRange;
                                        // Tabs are stripped here and also from every run in
                                        // ExportText, so that the runs can still be found as
                                        // substrings of this text.
                                        Current.Text = ItemTextProperty.Text.Replace("\t", "");
                                        ExportText(ItemTextProperty.Blocks, Current);

                                        slide.Shapes[index].Rotation = property.Rotation;

                                        //字体动画
                                        LoadAnimation(item, slide.Shapes[index], slide);

                                        //背景
                                        if (ItemTextProperty.TextBackgroundBrush != null)
                                        {
                                            slide.Shapes[index].Fill.Visible = MsoTriState.msoTrue;

                                            // GetTransparency returns the colour and puts the
                                            // brush's alpha fraction into Transparency.
                                            // PowerPoint's value is the inverse: alpha 1.0 gives 0
                                            // (opaque).
                                            slide.Shapes[index].Fill.BackColor.RGB = GetTransparency(ItemTextProperty.TextBackgroundBrush, out Transparency);

                                            // Example: alpha byte 191 gives 191/255 ≈ 0.749, so
                                            // the fill transparency is about 0.251.
                                            slide.Shapes[index].Fill.Transparency = (float)(1 - Transparency);
                                        }

                                        //边框
                                        if (ItemTextProperty.BorderBackgroundBrush != null)
                                        {
                                            slide.Shapes[index].Line.Visible = MsoTriState.msoTrue;

                                            slide.Shapes[index].Line.ForeColor.RGB = GetTransparency(ItemTextProperty.BorderBackgroundBrush, out Transparency);

                                            slide.Shapes[index].Line.Transparency = (float)(1 - Transparency);
                                        }
                                    }
                                    break;
                                case "Image":
                                    // "continue" skips the index increment, which is correct here
                                    // because no shape was added.
                                    if (string.IsNullOrEmpty(item.Filepath))
                                    {
                                        continue;
                                    }
                                    // LinkToFile is false and SaveWithDocument is true, so the
                                    // picture is embedded in the presentation.
                                    slide.Shapes.AddPicture(item.Filepath, MsoTriState.msoFalse, MsoTriState.msoTrue, property.Left, property.Top, property.Width, property.Height);
                                    slide.Shapes[index].Rotation = property.Rotation;

                                    SetLink(item, slide.Shapes[index]);

                                    LoadAnimation(item, slide.Shapes[index], slide);
                                    break;
                                case "Media":
                                case "Flash":
                                    {
                                        // A missing file skips the item without adding a shape, so
                                        // index stays the same.
                                        if (!File.Exists(item.ItemMediaPro.FileName))
                                        {
                                            continue;
                                        }
                                        if (item.ItemType == "Media")
                                        {
                                            // Both flags are true, so the media is linked to its
                                            // path and also saved with the document.
                                            var shapvideo = slide.Shapes.AddMediaObject2(item.ItemMediaPro.FileName, MsoTriState.msoTrue, MsoTriState.msoTrue, property.Left, property.Top, property.Width, property.Height);
                                            // Aspect lock is turned off before the size is
                                            // assigned, so both Width and Height take the item's
                                            // values instead of one being adjusted to keep the
                                            // ratio.
                                            shapvideo.LockAspectRatio = MsoTriState.msoFalse;
                                            shapvideo.Top = property.Top;
                                            shapvideo.Left = property.Left;
                                            shapvideo.Width = property.Width;
                                            shapvideo.Height = property.Height;


                                        }
                                        else
                                        {
                                            try
                                            {
                                                // The file is decrypted on disk only for the insert
                                                // and encrypted again right after, so it stays
                                                // encrypted once this branch ends.
                                                FileEncrypt.Decrypt(item.ItemMediaPro.FileName);
                                                InsertFlash(item.ItemMediaPro.FileName, slide, property);
                                                FileEncrypt.Encrypt(item.ItemMediaPro.FileName);
                                            }
                                            catch (Exception)
                                            {
                                                // If InsertFlash throws (for example, when
                                                // GetTypeFromCLSID cannot find the class), the file
                                                // is added as a media object at its natural size
                                                // (-1, -1) and then moved and resized to the item's
                                                // box.
                                                var shapvideo = slide.Shapes.AddMediaObject2(item.ItemMediaPro.FileName, MsoTriState.msoFalse, MsoTriState.msoTrue, 0, 0, -1, -1);
                                                shapvideo.LockAspectRatio = MsoTriState.msoFalse;
                                                shapvideo.Top = property.Top;
                                                shapvideo.Left = property.Left;
                                                shapvideo.Width = property.Width;
                                                shapvideo.Height = property.Height;

                                                FileEncrypt.Encrypt(item.ItemMediaPro.FileName);
                                            }


                                        }
                                        // When the item spans more than one page, it plays on
                                        // entry and keeps playing across PageCount slides;
                                        // otherwise it waits to be started. IsLoop decides looping
                                        // in both cases.
                                        if (item.ItemMediaPro.PageCount > 1)
                                        {
                                            slide.Shapes[index].AnimationSettings.PlaySettings.PlayOnEntry = MsoTriState.msoTrue;
                                            slide.Shapes[index].AnimationSettings.PlaySettings.PauseAnimation = MsoTriState.msoFalse;
                                            slide.Shapes[index].AnimationSettings.PlaySettings.StopAfterSlides = item.ItemMediaPro.PageCount;
                                            slide.Shapes[index].AnimationSettings.PlaySettings.LoopUntilStopped = item.ItemMediaPro.IsLoop ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                                        }
                                        else
                                        {
                                            slide.Shapes[index].AnimationSettings.PlaySettings.PlayOnEntry = MsoTriState.msoFalse;
                                            slide.Shapes[index].AnimationSettings.PlaySettings.LoopUntilStopped = item.ItemMediaPro.IsLoop ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                                        }
                                        LoadAnimation(item, slide.Shapes[index], slide);
                                    }
                                    break;
                                case "Line":
                                    {
                                        // The line is drawn between its two end points first; the
                                        // box assigned further down then moves and resizes it to
                                        // the item's bounds.
                                        slide.Shapes.AddLine(item.LineProperty.Point1_X, item.LineProperty.Point1_Y, item.LineProperty.Point2_X, item.LineProperty.Point2_Y);
                                        slide.Shapes[index].Line.ForeColor.RGB = ConvertBrushToInt(item.LineProperty.LineStroke);
                                        // Opacity is inverted into PowerPoint transparency; for
                                        // example, an opacity of 0.8 gives a transparency of 0.2.
                                        slide.Shapes[index].Line.Transparency = (float)(1 - item.LineProperty.LineOpacity);
                                        slide.Shapes[index].Line.Weight = item.LineProperty.LineStrokeThickness;
                                        // The stroke dash array is cast to DoubleCollection and
                                        // mapped to the nearest Office dash style by GetDashStyle.
                                        slide.Shapes[index].Line.DashStyle = GetDashStyle((DoubleCollection)item.LineProperty.LineStrokeDashArray);
                                        slide.Shapes[index].Rotation = property.Rotation;

                                        // These overwrite the geometry set by AddLine, so the
                                        // item's bounding box, not the raw end points, decides the
                                        // final placement.
                                        slide.Shapes[index].Top = item.ItemProperty.Top;
                                        slide.Shapes[index].Left = item.ItemProperty.Left;
                                        slide.Shapes[index].Width = item.ItemProperty.Width;
                                        slide.Shapes[index].Height = item.ItemProperty.Height;

                                        // One line name gets an open arrowhead at the end only;
                                        // the other gets one at both ends. Any other name draws a
                                        // plain line.
                                        if (item.LineProperty.LineName == "单箭头")
                                        {
                                            slide.Shapes[index].Line.EndArrowheadStyle = MsoArrowheadStyle.msoArrowheadOpen;
                                        }

                                        //箭头
                                        if (item.LineProperty.LineName == "双箭头")
                                        {
                                            slide.Shapes[index].Line.BeginArrowheadStyle = MsoArrowheadStyle.msoArrowheadOpen;
                                            slide.Shapes[index].Line.EndArrowheadStyle = MsoArrowheadStyle.msoArrowheadOpen;
                                        }
                                        LoadAnimation(item, slide.Shapes[index], slide);
                                    }
                                    break;
                                case "H5":
                                    {
                                        //插入H5图标
                                        string image = item.H5Image;
                                        // Falls back to a bundled default picture under the
                                        // application's Images folder when the item's own icon
                                        // file is missing.
                                        if (!File.Exists(image))
                                        {
                                            image = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Images\\H5Default.jpg");
                                        }

                                        var shape2 = slide.Shapes.AddPicture(image, MsoTriState.msoFalse, MsoTriState.msoTrue, property.Left, property.Top, property.Width, property.Height);

                                        // The whole file at item.Filepath is stored as Base64 in
                                        // the shape's "FileData" tag, so its content travels
                                        // inside the presentation. This branch sets no rotation,
                                        // link or animation.
                                        string database64 = Convert.ToBase64String(File.ReadAllBytes(item.Filepath));
                                        shape2.Tags.Add("FileData", database64);
                                    }
                                    break;
                                default:
                                    // Unknown item types are placed as pictures when they have a
                                    // file path; unlike the Image case, no rotation is applied.
                                    if (string.IsNullOrEmpty(item.Filepath))
                                    {
                                        continue;
                                    }
                                    slide.Shapes.AddPicture(item.Filepath, MsoTriState.msoFalse, MsoTriState.msoTrue, property.Left, property.Top, property.Width, property.Height);
                                    SetLink(item, slide.Shapes[index]);

                                    LoadAnimation(item, slide.Shapes[index], slide);
                                    break;
                            }

                            // This is reached only when a branch ran to completion. If a call
                            // throws after its shape was already added, the catch below skips this
                            // line and sets index from the slide's real shape count instead.
                            index += 1;
                        }
                        catch (Exception ex)
                        {
                            Log.Error("插入PPT元素失败，页码索引为" + i.ToString(), ex);
                            // Resyncs index with the slide's real shape count. For example, if a
                            // text box was added as shape 4 and styling then threw, the count is 4
                            // and index becomes 5.
                            index = slide.Shapes.Count + 1;
                        }
                    }
                }

                //保存文件
                Presentation.SaveAs(Exportpath, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoFalse);
                // Closing is left to PowerPointInfo; it happens after SaveAs on success and in the
                // catch on failure.
                powerPointInfo.Close();


            }
            catch (Exception ex)
            {
                // Closing comes first so that the file at the export path is released before the
                // delete below.
                powerPointInfo.Close();

                Log.Error("课件转PPT失败", ex);

                // Removes any partly saved presentation, so a failed export leaves no output file.
                if (File.Exists(Exportpath))
                {
                    File.Delete(Exportpath);
                }

                return false;
            }
            finally
            {
                //删除临时目录
                if (Directory.Exists(TempFolder))
                {
                    try
                    {
                        // A failure to remove the folder is only logged and does not change the
                        // result of the export.
                        Quanevel.Common.Utility.Utils.RemovePath(TempFolder, true);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("删除课件临时目录失败", ex);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a Flash control to the slide as an OLE object and sets its movie and geometry
        /// through late-bound property calls. If no ProgID is found, it shows a message box and
        /// returns without adding a shape.
        /// </summary>
        public static void InsertFlash(string swfFilePath, Slide currentSlide, ItemPropertys itemPropertys)
        {
            
           
            string strProgID;
            Guid clsid = new Guid(CLSID_Flash);
            // With throwOnError true, this throws when the class is not registered; in
            // ExportCoursewareToPPT that exception leads to the media-object fallback.
            Type.GetTypeFromCLSID(clsid, true);
            // The HRESULT is ignored; an empty or null ProgID is the only failure checked.
            ProgIDFromCLSID(ref clsid, out strProgID);
            if (strProgID == null || strProgID == "")
            {
                MessageBox.Show("未找到支持该文件类型的插件！", "提示");
                return;
            }

            if (currentSlide == null)
            {
                return;
            }
            // The object is created at 0,0 with -1 for both sizes, so it starts at its default
            // size; position and size are then set on the control object itself.
            var shapeOle = currentSlide.Shapes.AddOLEObject(0, 0, -1, -1, strProgID);
            shapeOle.LockAspectRatio = MsoTriState.msoFalse;

            object oleObject;
            // OLEFormat.Object is the control's automation object; its properties are set by name
            // through reflection because there is no typed wrapper for it here.
            oleObject = shapeOle.OLEFormat.Object;

            float height = itemPropertys.Height;
            float width = itemPropertys.Width;
            float top = itemPropertys.Top;
            float left = itemPropertys.Left;


            object[] oArgs = { swfFilePath };
            // Sets the movie source, then asks for the movie to be embedded, then sets the two
            // scaling properties, in that order.
            oleObject.GetType().InvokeMember("Movie", BindingFlags.SetProperty, null, oleObject, oArgs);
            oArgs = new object[] { true };
            oleObject.GetType().InvokeMember("EmbedMovie", BindingFlags.SetProperty, null, oleObject, oArgs);
            oArgs = new object[] { "ShowAll" };
            oleObject.GetType().InvokeMember("Scale", BindingFlags.SetProperty, null, oleObject, oArgs);
            oArgs = new object[] { 0 };
            oleObject.GetType().InvokeMember("ScaleMode", BindingFlags.SetProperty, null, oleObject, oArgs);

            // These four values are set on the control object, not on shapeOle, so the shape's own
            // Left and Top stay at 0,0.
            oArgs = new object[] { top };
            oleObject.GetType().InvokeMember("top", BindingFlags.SetProperty, null, oleObject, oArgs);
            oArgs = new object[] { left };
            oleObject.GetType().InvokeMember("left", BindingFlags.SetProperty, null, oleObject, oArgs);
            oArgs = new object[] { width };
            oleObject.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, oleObject, oArgs);
            oArgs = new object[] { height };
            oleObject.GetType().InvokeMember("Height", BindingFlags.SetProperty, null, oleObject, oArgs);

        }

        /// <summary>
        /// 加载动画
        /// </summary>
        /// <param name="info"></param>
        /// <param name="shape"></param>  
        /// <param name="slide"></param>
        private void LoadAnimation(ItemInfo info, Shape shape, Slide slide)
        {
            var animationParaList = info.AnimationParasList;
            if (animationParaList == null || animationParaList.Count == 0)
            {
                return;
            }

            // Effects are appended in OrderIndex order, which fixes their order in the slide's
            // main sequence.
            foreach (var item in animationParaList.OrderBy(m => m.OrderIndex))
            {
                // Each effect is created as a click-triggered Wipe appended at the end (-1), then
                // its type, direction, trigger and exit flag are overwritten from the item's
                // settings.
                var m_Effect = slide.TimeLine.MainSequence.AddEffect(shape, MsoAnimEffect.msoAnimEffectWipe, MsoAnimateByLevel.msoAnimateLevelNone, MsoAnimTriggerType.msoAnimTriggerOnPageClick, -1);
                // A null Name throws inside TranslateAnimationName; the exception reaches the
                // per-item catch in ExportCoursewareToPPT.
                m_Effect.EffectType = TranslateAnimationName(item.Name);
                // Direction is set only when the item supplies one, so an effect without a
                // direction keeps its default.
                if (!string.IsNullOrEmpty(item.Direction))
                {
                    m_Effect.EffectParameters.Direction = TranslateDirection(item.Direction);
                }

                // Overwrites the click trigger set by AddEffect with the item's own timing.
                m_Effect.Timing.TriggerType = TranslateClickType(item.ClickType);

                //进出场动画
                if (item.AniType.ToLower() == "quit")
                {
                    m_Effect.Exit = MsoTriState.msoTrue;
                }
                else
                {
                    m_Effect.Exit = MsoTriState.msoFalse;
                }

            }


        }

        /// <summary>
        /// 动画方向
        /// </summary>
        /// <param name="Direction"></param>
        /// <returns></returns>
        private MsoAnimDirection TranslateDirection(string Direction)
        {
            // Matching is exact and case-sensitive. The "To" and "From" forms map to the same
            // directions as the bare names; for example, "ToLeft", "FromLeft" and "Left" all give
            // Left.
            if (Direction == "LeftTop")
            {
                return MsoAnimDirection.msoAnimDirectionUpLeft;
            }
            else if (Direction == "RightTop")
            {
                return MsoAnimDirection.msoAnimDirectionUpRight;
            }
            else if (Direction == "RightBottom")
            {
                return MsoAnimDirection.msoAnimDirectionDownRight;
            }
            else if (Direction == "LeftBottom")
            {
                return MsoAnimDirection.msoAnimDirectionDownLeft;
            }
            else if (Direction == "Top")
            {
                return MsoAnimDirection.msoAnimDirectionUp;
            }
            else if (Direction == "Right")
            {
                return MsoAnimDirection.msoAnimDirectionRight;
            }
            else if (Direction == "Left")
            {
                return MsoAnimDirection.msoAnimDirectionLeft;
            }
            else if (Direction == "Bottom")
            {
                return MsoAnimDirection.msoAnimDirectionDown;
            }
            else if (Direction == "ToLeftTop")
            {
                return MsoAnimDirection.msoAnimDirectionUpLeft;
            }
            else if (Direction == "ToRightTop")
            {
                return MsoAnimDirection.msoAnimDirectionUpRight;
            }
            else if (Direction == "ToRightBottom")
            {
                return MsoAnimDirection.msoAnimDirectionDownRight;
            }
            else if (Direction == "ToLeftBottom")
            {
                return MsoAnimDirection.msoAnimDirectionDownLeft;
            }
            else if (Direction == "ToTop")
            {
                return MsoAnimDirection.msoAnimDirectionUp;
            }
            else if (Direction == "ToRight")
            {
                return MsoAnimDirection.msoAnimDirectionRight;
            }
            else if (Direction == "ToLeft")
            {
                return MsoAnimDirection.msoAnimDirectionLeft;
            }
            else if (Direction == "ToBottom")
            {
                return MsoAnimDirection.msoAnimDirectionDown;
            }
            else if (Direction == "FromTop")
            {
                return MsoAnimDirection.msoAnimDirectionUp;
            }
            else if (Direction == "FromRight")
            {
                return MsoAnimDirection.msoAnimDirectionRight;
            }
            else if (Direction == "FromLeft")
            {
                return MsoAnimDirection.msoAnimDirectionLeft;
            }
            else if (Direction == "FromBottom")
            {
                return MsoAnimDirection.msoAnimDirectionDown;
            }
            else if (Direction == "Horizontal")
            {
                return MsoAnimDirection.msoAnimDirectionHorizontal;
            }
            else if (Direction == "Vertical")
            {
                return MsoAnimDirection.msoAnimDirectionVertical;
            }
            else if (Direction == "Up")
            {
                return MsoAnimDirection.msoAnimDirectionUp;
            }
            else if (Direction == "Down")
            {
                return MsoAnimDirection.msoAnimDirectionDown;
            }
            else if (Direction == "In")
            {
                return MsoAnimDirection.msoAnimDirectionIn;
            }
            else if (Direction == "Out")
            {
                return MsoAnimDirection.msoAnimDirectionOut;
            }
            else if (Direction == "ClockWise")
            {
                return MsoAnimDirection.msoAnimDirectionClockwise;
            }
            else if (Direction == "AntiClockWise")
            {
                return MsoAnimDirection.msoAnimDirectionCounterclockwise;
            }
            else if (Direction == "VerticalIn")
            {
                return MsoAnimDirection.msoAnimDirectionVerticalIn;
            }
            else if (Direction == "VerticalOut")
            {
                return MsoAnimDirection.msoAnimDirectionVerticalOut;
            }
            else if (Direction == "HorizontalIn")
            {
                return MsoAnimDirection.msoAnimDirectionHorizontalIn;
            }
            else if (Direction == "HorizontalOut")
            {
                return MsoAnimDirection.msoAnimDirectionHorizontalOut;
            }

            // Any unmatched string, including null, returns None.
            return MsoAnimDirection.msoAnimDirectionNone;
        }

        /// <summary>
        /// 动画播放顺序
        /// </summary>
        /// <param name="clickType"></param>
        /// <returns></returns>
        public MsoAnimTriggerType TranslateClickType(string clickType)
        {
            // Exact, case-sensitive match; any other value, including null, is treated as on page
            // click.
            if (clickType == "AtSameTimeLast")
            {
                return MsoAnimTriggerType.msoAnimTriggerWithPrevious;
            }
            else if (clickType == "AfterLast")
            {
                return MsoAnimTriggerType.msoAnimTriggerAfterPrevious;
            }
            else
            {
                return MsoAnimTriggerType.msoAnimTriggerOnPageClick;
            }
        }

        /// <summary>
        /// 动画类型
        /// </summary>
        /// <param name="AniName"></param>
        /// <returns></returns>
        public MsoAnimEffect TranslateAnimationName(string AniName)
        {

            // The initial Custom value is always replaced, because the switch has a default
            // branch.
            MsoAnimEffect effect = MsoAnimEffect.msoAnimEffectCustom;
            // Lower-cased before matching, so letter case in the name does not matter; a null name
            // throws here.
            switch (AniName.ToLower())
            {
                // Entrance and exit names share one effect; whether it plays as an exit is decided
                // separately by AniType in LoadAnimation.
                case "flyin":
                case "flyout":
                    effect = MsoAnimEffect.msoAnimEffectFly;
                    break;
                case "fadein":
                case "fadeout":
                    effect = MsoAnimEffect.msoAnimEffectFade;
                    break;
                case "erasein":
                case "eraseout":
                    effect = MsoAnimEffect.msoAnimEffectWipe;
                    break;
                case "zoomin":
                case "zoomout":
                    effect = MsoAnimEffect.msoAnimEffectZoom;
                    break;
                case "linein":
                case "lineout":
                    effect = MsoAnimEffect.msoAnimEffectBlinds;
                    break;
                case "subtiin":
                case "subtiout":
                    effect = MsoAnimEffect.msoAnimEffectCredits;
                    break;
                // Three float variants map to Ascend and three to Descend, while "rise" gets its
                // own effect.
                case "floatin":
                case "floatoutup":
                case "floatinup":
                    effect = MsoAnimEffect.msoAnimEffectAscend;
                    break;
                case "rise":
                    effect = MsoAnimEffect.msoAnimEffectRiseUp;
                    break;
                case "floatoutdown":
                case "floatindown":
                case "sink":
                    effect = MsoAnimEffect.msoAnimEffectDescend;
                    break;
                case "circlein":
                case "circleout":
                    effect = MsoAnimEffect.msoAnimEffectCircle;
                    break;
                case "wheelin":
                case "wheelout":
                    effect = MsoAnimEffect.msoAnimEffectWheel;
                    break;
                case "reversein":
                case "reverseout":
                    effect = MsoAnimEffect.msoAnimEffectSwivel;
                    break;
                case "rotatezoomin":
                case "rotatezoomout":
                    effect = MsoAnimEffect.msoAnimEffectZoom;
                    break;
                case "splitin":
                case "splitout":
                    effect = MsoAnimEffect.msoAnimEffectSplit;
                    break;
                case "bouncein":
                case "bounceout":
                    effect = MsoAnimEffect.msoAnimEffectBounce;
                    break;

                // Any unlisted name falls back to Fade.
                default:
                    effect = MsoAnimEffect.msoAnimEffectFade;
                    break;
            }
            return effect;
        }

        /// <summary>
        /// Chooses an Office dash style from the values in a WPF dash array. Only membership is
        /// tested, not order or count.
        /// </summary>
        private MsoLineDashStyle GetDashStyle(DoubleCollection dashStyle)
        {
            if (dashStyle == null)
            {
                return MsoLineDashStyle.msoLineSolid;
            }

            // The tests run in order. For example, {2, 0} gives solid, {9, 3} gives long dash
            // because 9 is checked before 3, and {4, 2} gives square dot. A null array is also
            // solid.
            if (dashStyle.Contains(2) && dashStyle.Contains(0))
            {
                return MsoLineDashStyle.msoLineSolid;
            }
            else if (dashStyle.Contains(9))
            {
                return MsoLineDashStyle.msoLineLongDash;
            }
            else if (dashStyle.Contains(3))
            {
                return MsoLineDashStyle.msoLineRoundDot;
            }
            else
            {
                return MsoLineDashStyle.msoLineSquareDot;
            }
        }

        /// <summary>
        /// Writes each image path as one PDF page, scaled to fit the page. It returns true on
        /// success; on failure it deletes the partial file and returns false.
        /// </summary>
        public bool ExportCoursewareToPDF(List<string> fileLists, string ExportPdfPath, bool IsNormalDesignerSize)
        {
            //pdf设置页面宽高  
            int iPageWidth = 0;
            int iPageHeight = 0;
            // The page size is 1024 × 768 for the normal designer size and 1366 × 768 otherwise,
            // in PDF points, with zero margins.
            if (IsNormalDesignerSize)
            {
                iPageWidth = 1024;
                iPageHeight = 768;
            }
            else
            {
                iPageWidth = 1366;
                iPageHeight = 768;
            }

            // Zero margins let ScaleToFit use the whole page.
            var document = new Document(new Rectangle(iPageWidth, iPageHeight), 0, 0, 0, 0);
            FileStream stream = null;
            try
            {
                stream = new FileStream(ExportPdfPath, FileMode.Create, FileAccess.ReadWrite);
                iTextSharp.text.pdf.PdfWriter.GetInstance(document, stream);
                document.Open();

                document.SetPageSize(new Rectangle(iPageWidth, iPageHeight));
                // The loop stops at the first empty path, so any later entries in the list are not
                // written.
                for (int i = 0; i < fileLists.Count; i++)
                {
                    if (string.IsNullOrEmpty(fileLists[i]))
                    {
                        break;
                    }

                    // Loading the image from its path can throw for an unreadable file; that goes
                    // to the catch, which removes the PDF.
                    var img = iTextSharp.text.Image.GetInstance(fileLists[i]);
                    // Keeps the aspect ratio; for example, a 2048 × 1536 image is scaled by 0.5 to
                    // 1024 × 768.
                    img.ScaleToFit(document.PageSize.Width, document.PageSize.Height);
                    img.Alignment = 5;
                    // The new page is requested before each image, so every image gets its own
                    // page.
                    document.NewPage();
                    document.Add(img);
                }

            }
            catch (Exception ex)
            {
                Log.Error("课件转换PDF失败：" + ex.Message);
                // Closing the document first releases the file, so that the part-written PDF can
                // then be deleted. A document without pages cannot be closed, so the stream is
                // closed directly as well.
                try
                {
                    document.Close();
                }
                catch (Exception closeEx)
                {
                    Log.Error("关闭PDF文档失败", closeEx);
                }
                stream?.Close();

                if (File.Exists(ExportPdfPath))
                {
                    File.Delete(ExportPdfPath);
                }

                return false;
            }

            // Closing the document finishes the PDF, so it has to come after all pages are added.
            document.Close();

            //删除临时目录
            if (Directory.Exists(TempFolder))
            {
                // The static TempFolder property creates the folder when it is read, so the check
                // above passes and the folder is then removed.
                try
                {
                    Utils.RemovePath(TempFolder, true);
                }
                catch (Exception ex)
                {
                    Log.Error("删除课件临时目录失败", ex);
                }
            }
            return true;
        }

        /// <summary>
        /// 设置链接
        /// </summary>
        /// <param name="item"></param>
        /// <param name="shape"></param>
        private void SetLink(ItemInfo item, Shape shape)
        {
            // A web address takes priority over a page link; the page link is used only when url
            // is empty.
            if (!string.IsNullOrEmpty(item.url))
            {
                if (!item.url.StartsWith("http"))
                {
                    shape.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address = $"{"http://"}{item.url}";
                }
                else
                {
                    shape.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address = item.url;
                }
            }
            else
            {
                // Page numbers of zero or less add no link.
                if (item.LinkPageNum > 0)
                {
                    // The 1-based page number goes in the second comma-separated field of
                    // SubAddress.
                    shape.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.SubAddress = string.Format("0,{0},", item.LinkPageNum);
                }
            }
        }

        /// <summary>
        /// 转换文本
        /// </summary>
        /// <param name="blocks"></param>
        /// <param name="tr"></param>
        private void ExportText(List<Block> blocks, TextRange tr)
        {

            // Character offset after which the next Find starts. It moves forward as runs are
            // matched, so repeated words match their next occurrence instead of the first one
            // again.
            var CurrentPosition = 0;

            if (blocks == null || blocks.Count == 0)
            {
                return;
            }

            foreach (var b in blocks)
            {
                // 段落输出
                if (b is Paragraph)
                {
                    // The alignment is set on the whole text range, so each block's alignment
                    // replaces the one set by the block before it.
                    switch ((b as Paragraph).TextAlignment)
                    {
                        case TextAlignment.Left:
                            tr.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
                            break;
                        case TextAlignment.Right:
                            tr.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignRight;
                            break;
                        case TextAlignment.Center:
                            tr.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignCenter;
                            break;
                        default:
                            tr.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignJustify;
                            break;
                    }

                    var paragraph = (Paragraph)b;

                    // Only Run inlines, and Runs nested one level inside a Span, are styled; other
                    // inline kinds are passed over.
                    List<Inline> inlines = paragraph.Inlines.ToList<Inline>();

                    for (int k = 0; k <= inlines.Count - 1; k++)
                    {
                        // 如果当前行内对象是一个文本输出
                        var firstinline = inlines[k];
                        if (firstinline is Run)
                        {
                            // 强制转换
                            var run = (Run)firstinline;
                            // Tabs are removed to match the text put into the text box in
                            // ExportCoursewareToPPT.
                            var trText = run.Text.Replace("\t", "");
                            // Case-insensitive, not whole-word search for the run's text after
                            // CurrentPosition.
                            TextRange trrunitem = tr.Find(trText, CurrentPosition, MsoTriState.msoFalse, MsoTriState.msoFalse);
                            // Start is 1-based. For example, "world" found at Start 7 in "Hello
                            // world" moves CurrentPosition to 7 - 1 + 5 = 11. If the run is not
                            // found, the position moves on by the run's own length.
                            CurrentPosition = trrunitem != null ? trrunitem.Start - 1 + trrunitem.Length : CurrentPosition + trText.Length;
                            SetStyleForText(run, trrunitem);
                        }

                        // Runs one level inside a Span are searched and styled with the same
                        // position rules as direct runs.
                        if (firstinline is Span)
                        {
                            List<Inline> inlines1 = ((Span)firstinline).Inlines.ToList<Inline>();
                            for (int k1 = 0; k1 <= inlines1.Count - 1; k1++)
                            {
                                if (inlines1[k1] is Run)
                                {
                                    var run = (Run)inlines1[k1];
                                    var trText = run.Text.Replace("\t", "");
                                    TextRange trrunitem = tr.Find(trText, CurrentPosition, MsoTriState.msoFalse, MsoTriState.msoFalse);
                                    CurrentPosition = trrunitem != null ? trrunitem.Start - 1 + trrunitem.Length : CurrentPosition + trText.Length;
                                    SetStyleForText(run, trrunitem);
                                }
                            }
                        }

                    }
                }
                else if (b is List)
                {
                    //列表
                    List<ListItem> listItems = ((List)b).ListItems.ToList<ListItem>();
                    // List items are handled like top-level paragraphs, sharing the same
                    // CurrentPosition and text range.
                    for (int l = 0; l <= listItems.Count - 1; l++)
                    {
                        // Only Paragraph blocks inside a list item are processed; nested lists are
                        // not entered.
                        var blocks1 = listItems[l].Blocks.ToList();
                        foreach (var item in blocks1)
                        {

                            if (item is Paragraph)
                            {
                                switch ((item as Paragraph).TextAlignment)
                                {
                                    case TextAlignment.Left:
                                        tr.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
                                        break;
                                    case TextAlignment.Right:
                                        tr.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignRight;
                                        break;
                                    case TextAlignment.Center:
                                        tr.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignCenter;
                                        break;
                                    default:
                                        tr.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignJustify;
                                        break;
                                }

                                var paragraph = (Paragraph)item;
                                List<Inline> inlines = paragraph.Inlines.ToList<Inline>();

                                for (int k = 0; k <= inlines.Count - 1; k++)
                                {
                                    // 如果当前行内对象是一个文本输出
                                    var firstinline = inlines[k];
                                    if (firstinline is Run)
                                    {
                                        // 强制转换
                                        var run = (Run)firstinline;
                                        var trText = run.Text.Replace("\t", "");
                                        TextRange trrunitem = tr.Find(trText, CurrentPosition, MsoTriState.msoFalse, MsoTriState.msoFalse);
                                        CurrentPosition = trrunitem != null ? trrunitem.Start - 1 + trrunitem.Length : CurrentPosition + trText.Length;
                                        SetStyleForText(run, trrunitem);
                                    }

                                    if (firstinline is Span)
                                    {
                                        List<Inline> inlines1 = ((Span)firstinline).Inlines.ToList<Inline>();
                                        for (int k1 = 0; k1 <= inlines1.Count - 1; k1++)
                                        {
                                            if (inlines1[k1] is Run)
                                            {
                                                var run = (Run)inlines1[k1];

                                                var trText = run.Text.Replace("\t", "");
                                                TextRange trrunitem = tr.Find(trText, CurrentPosition, MsoTriState.msoFalse, MsoTriState.msoFalse);
                                                CurrentPosition = trrunitem != null ? trrunitem.Start - 1 + trrunitem.Length : CurrentPosition + trText.Length;
                                                SetStyleForText(run, trrunitem);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if any character is above 255, meaning outside Latin-1; SetStyleForText
        /// uses this to choose the font slot.
        /// </summary>
        private bool HasChinese(string value)
        {
            bool result = false;
            string txt = value;
            for (int i = 0; i < txt.Length; i++)
            {
                // An empty string returns false, so it gets the ASCII font slot.
                if (txt[i] > 255)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the brush colour packed for Office and puts the alpha as a 0-to-1 fraction in
        /// transparency. The cast throws for any brush that is not a SolidColorBrush.
        /// </summary>
        private int GetTransparency(Brush Foreground, out double transparency)
        {
            var color = ((SolidColorBrush)Foreground).Color;

            int r = color.R;
            int g = color.G;
            int b = color.B;

            // Example: alpha byte 255 gives 1.0 (fully opaque) and 0 gives 0.0.
            transparency = color.A / 255.00;

            // Red is in the low byte and blue in the high byte, as Office's RGB expects; for
            // example, R=255, G=128, B=0 gives 255 + 32768 + 0 = 33023.
            return r + g * 256 + b * 256 * 256;
        }

        /// <summary>
        /// Same packing as GetTransparency without the alpha; it also requires a SolidColorBrush.
        /// </summary>
        private int ConvertBrushToInt(Brush Foreground)
        {
            var color = ((SolidColorBrush)Foreground).Color;

            int r = color.R;
            int g = color.G;
            int b = color.B;

            return r + g * 256 + b * 256 * 256;
        }

        /// <summary>
        /// Copies the run's font, weight, style, baseline, size, colour, underline and link onto
        /// the matched range. It does nothing when the run text is empty or the range was not
        /// found.
        /// </summary>
        private void SetStyleForText(Run run, TextRange trrunitem)
        {
            if (!string.IsNullOrEmpty(run.Text) && trrunitem != null)
            {
                // Text with any character above 255 gets the run's font in the far-east slot;
                // otherwise it goes in the ASCII slot. The other slot is left as it was.
                if (HasChinese(trrunitem.Text))
                {
                    trrunitem.Font.NameFarEast = run.FontFamily.ToString();
                }
                else
                {
                    trrunitem.Font.NameAscii = run.FontFamily.ToString();
                }
                //字体粗细
                trrunitem.Font.Bold = run.FontWeight == FontWeights.Bold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                //斜体
                trrunitem.Font.Italic = run.FontStyle == FontStyles.Italic ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                //下标
                trrunitem.Font.Subscript = run.BaselineAlignment == BaselineAlignment.Bottom ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                //上标
                trrunitem.Font.Superscript = run.BaselineAlignment == BaselineAlignment.Top ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                //字体大小
                trrunitem.Font.Size = (float)(run.FontSize * scale);
                //字体颜色
                trrunitem.Font.Color.RGB = ConvertBrushToInt(run.Foreground);
                //下划线
                trrunitem.Font.Underline = run.TextDecorations.Count > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse;

                //链接
                if (!LinkHelper.IsNullUrl(run))
                {
                    // The stored link must split on '|' into exactly four parts; the first part
                    // chooses web or page, and the fourth holds the address or page id. Any other
                    // part count leaves the text without a link.
                    string[] strSplit = LinkHelper.GetUrl(run).Split('|');
                    if (strSplit.Count() != 4)
                    {
                        return;
                    }
                    if (strSplit[0] == "url")
                    {
                        if (strSplit[3].StartsWith("http"))
                        {
                            trrunitem.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address = strSplit[3];
                        }
                        else
                        {
                            trrunitem.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address = $"{"http://"}{strSplit[3]}";
                        }

                    }
                    else
                    {
                        // The slide number is the page id's 1-based position in PageGuidList. An
                        // id not in the list gives IndexOf -1, so the number becomes 0.
                        trrunitem.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.SubAddress = $"0,{PageGuidList.IndexOf(strSplit[3]) + 1},";
                    }
                }
            }
        }

    }
}
