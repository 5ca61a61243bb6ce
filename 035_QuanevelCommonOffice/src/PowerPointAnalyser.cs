/*
 * Imports a PowerPoint presentation through COM interop and turns each slide into page data: shape
 * entries, animation entries and a background picture. OpenPowerPointFile copies the file into a
 * temp folder, works out one scale and centring offsets that fit the slide onto the designer
 * canvas, and starts one STA thread per slide in the requested range. Each thread runs
 * AnalysisSlide, which sorts every shape into text, media, line, group or image entries, deletes
 * the parsed shapes and exports what is left of the slide as a PNG. The threads share
 * PageInfoArray, PageList, pageSucc and CurrentID under locks. The thread that finishes the pass
 * closes the presentation, then either starts a retry pass after a COMException or hands the array
 * to actionImport.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using Point = System.Windows.Point;
using TextRange = Microsoft.Office.Interop.PowerPoint.TextRange;
using MsoShapeType = Microsoft.Office.Core.MsoShapeType;
using MsoTriState = Microsoft.Office.Core.MsoTriState;
using MsoTextOrientation = Microsoft.Office.Core.MsoTextOrientation;
using MsoFillType = Microsoft.Office.Core.MsoFillType;
using MsoVerticalAnchor = Microsoft.Office.Core.MsoVerticalAnchor;
using MsoArrowheadStyle = Microsoft.Office.Core.MsoArrowheadStyle;
using MsoLanguageID = Microsoft.Office.Core.MsoLanguageID;

namespace Quanevel.Common.Office
{
    /// <summary>
    /// 原生态PowerPoint
    /// </summary>
    public class PowerPointAnalyser
    {
        //打开的PowerPoint全路径
        private ShapePropertyFormat shapePropertyFormat;
        /// <summary>
        /// Path of the working copy that was opened. It falls back to the original path when
        /// copying fails. The retry pass reopens this file, and UnZipAndInitPath unpacks it.
        /// </summary>
        private string pptFilePath;
        /// <summary>
        /// Set to true only when UnZipAndInitPath unpacks the package. DealMediaShape asks the
        /// media analyser for an embedded media path only while this is true.
        /// </summary>
        private bool isUnZip;
        private string fileNameWithoutExtension;
        /// <summary>
        /// Window whose Dispatcher runs ParsePPTText and reopens the file on a retry. Assign it
        /// before calling OpenPowerPointFile whenever slides may contain text or a retry may
        /// happen.
        /// </summary>
        public System.Windows.Window winMain;
        /// <summary>
        /// Canvas size as passed to OpenPowerPointFile, kept for the callout bounds check in
        /// DealDefaultShape. Both stay 0 when the caller gives no size.
        /// </summary>
        private double DesignerCanvasWidth;
        private double DesignerCanvasHeight;
        /// <summary>
        /// Factor 0.75, applied to callout image sizes in DealDefaultShape when
        /// powerPointInfo.Version is 15 or more.
        /// </summary>
        private const float dpiScale = 3f/4;  
        /// <summary>
        /// Open presentation wrapper. The retry pass replaces it, and the thread that completes a
        /// pass closes it and sets it to null.
        /// </summary>
        public PowerPointInfo powerPointInfo;
        /// <summary>
        /// One entry per imported page. Slot 0 is slide rangeStart, so slot = SlideIndex -
        /// rangeStart. GetRun uses the same mapping to turn links between slides into page GUIDs.
        /// </summary>
        private PageInfo[] PageInfoArray;
        /// <summary>
        /// Number of slides in the imported range. Worker threads compare pageSucc with it to find
        /// out when the whole pass is done.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// Count of worker threads that have finished in the current pass, counting failed ones
        /// too. It is reset to 0 at the start of each retry pass.
        /// </summary>
        private int pageSucc;
        /// <summary>
        /// Callback that receives the filled PageInfoArray, or null when reopening the file for a
        /// retry throws.
        /// </summary>
        public Action<PageInfo[]> actionImport;
        /// <summary>
        /// Counts COMException failures. Each pass captures its value when the threads start, and
        /// the completing thread treats a larger value as a failure during that pass.
        /// </summary>
        private int CurrentID;
        private bool isDoneUnZip;
        /// <summary>
        /// Guards CurrentID, pageSucc and the completion block, so exactly one thread sees pageSucc
        /// reach pageCount.
        /// </summary>
        private object objLock = new object();
        /// <summary>
        /// Starts at 1 and a retry is allowed while it is 3 or less. That allows at most three
        /// retry passes, four passes in all, before a partial result is imported.
        /// </summary>
        private int RetryTimes = 1;
        /// <summary>
        /// Zero-based indexes of pages parsed without an exception. A retry pass skips them. Always
        /// accessed under lock(PageList).
        /// </summary>
        private List<int> PageList = new List<int>();
        /// <summary>
        /// One-based slide numbers bounding the import. Both passes filter Slides by them, and
        /// GetRun subtracts rangeStart to find a page slot.
        /// </summary>
        private int rangeStart = 1;
        private int rangeEnd;
        /// <summary>
        /// 临时工作目录
        /// </summary>
        private static string tempFolder;
        /// <summary>
        /// The first access in the process, while the static field is empty, resolves to TempPPT
        /// under the application base directory and deletes any folder left there, logging a failed
        /// delete. Later accesses only recreate the folder when it is missing. Because the value is
        /// static, every analyser shares one folder.
        /// </summary>
        public static string TempFolder
        {
            get
            {
                if (string.IsNullOrEmpty(tempFolder))
                {
                    tempFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempPPT");
                    if (Directory.Exists(tempFolder))
                    {
                        try
                        {
                            Utils.RemovePath(tempFolder, true);
                        }
                        catch (Exception e)
                        {
                            Quanevel.Common.Utility.Logger.Log.Error("删除PPT临时目录失败", e);
                        }
                    }
                }
                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }
                return tempFolder;
            }
        }
        List<Effect> effectlist1 = new List<Effect>();
        private List<MsoAnimEffect> EntryAnimEffectList = new List<MsoAnimEffect>();
        /// <summary>
        /// EntryAnimEffectList is shared with IsContainEntryAnim, and each method fills it only
        /// when it is empty. Whichever runs first fixes its contents: three effects if this runs
        /// first, thirteen if IsContainEntryAnim does.
        /// </summary>
        public List<MsoAnimEffect> LoadEntryAnimEffect()
        {
            if (EntryAnimEffectList.Count == 0)
            {
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectAppear);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFade);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFly);
            }
            return EntryAnimEffectList;
        }

        private List<MsoAnimEffect> EmphasisAnimEffectList = new List<MsoAnimEffect>();
        private List<MsoAnimEffect> ExitAnimEffectList = new List<MsoAnimEffect>();

        /// <summary>
        /// Builds the shared entry-effect list on first use when it is empty, then tests
        /// membership. If LoadEntryAnimEffect filled the list first, only its three effects are
        /// found here.
        /// </summary>
        public bool IsContainEntryAnim(MsoAnimEffect effect)
        {
            //进入动画
            if (EntryAnimEffectList.Count == 0)
            {
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectAppear);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFade);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFly);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectAscend);

                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectSplit);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectWipe);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectCircle);

                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectWheel);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectRandomBars);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectGrowAndTurn);

                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFadedZoom);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFadedSwivel);
                EntryAnimEffectList.Add(MsoAnimEffect.msoAnimEffectBounce);
            }
            if (EntryAnimEffectList.Contains(effect))
            {
                return true;
            }
            return false;
        }
        List<MsoAnimEffect> ListQDAmim=new List<MsoAnimEffect>();
        /// <summary>
        /// Lazily builds a fixed set of nineteen emphasis effects and reports whether effect is one
        /// of them. The list is not locked, unlike SupportAnimEffectList.
        /// </summary>
        private bool IsQDAmim(MsoAnimEffect effect) 
        {
            //强调动画的一种
            if (ListQDAmim.Count==0)
            {
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectFlashBulb);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectFlicker);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectTeeter);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectSpin);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectGrowShrink);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectDesaturate);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectDarken);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectLighten);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectTransparency);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectColorBlend);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectComplementaryColor);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectChangeLineColor);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectChangeFillColor);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectBrushOnColor);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectChangeFontColor);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectBrushOnUnderline);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectBoldFlash);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectBoldReveal);
                ListQDAmim.Add(MsoAnimEffect.msoAnimEffectWave);
            }
            //判断该动画是否强调动画
            return ListQDAmim.Contains(effect);
        }
     
        /// <summary>
        /// 支持的动画类型
        /// </summary>
        private List<MsoAnimEffect> SupportAnimEffectList = new List<MsoAnimEffect>();
        /// <summary>
        /// 支持的动画类型
        /// </summary>
        public bool IsContainSupportAnim(MsoAnimEffect effect)
        {
            // The lock covers both the one-time fill and the lookup, so two threads cannot both
            // see Count == 0 and add the twelve effects twice.
            lock (SupportAnimEffectList)
            {
                if (SupportAnimEffectList.Count == 0)
                {
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFly);
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFade);
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectWipe);
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFadedZoom);
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectRandomBars);

                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectAscend);
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectCircle);
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectWheel);


                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectFadedSwivel);
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectGrowAndTurn);
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectSplit);
                    SupportAnimEffectList.Add(MsoAnimEffect.msoAnimEffectBounce);
                }
                if (SupportAnimEffectList.Contains(effect))
                {
                    return true;
                }
                return false;
            }
        }

       
        /// <summary>
        /// Uniform scale from the last OpenPowerPointFile call. It is static, so every instance
        /// shares it. GetFontSize, paragraph line height and callout sizing multiply by it.
        /// </summary>
        public static double Scale
        {
            get;
            private set;
        }
        /// <summary>
        /// 打开PowerPoint文件
        /// </summary>
        /// <param name="filePath">PowerPoint文件全目录</param>
        /// <returns>成功或失败</returns>
        public bool OpenPowerPointFile(string filePath, double width = 0, double height = 0,bool IsAll = true, int startIndex = 0, int endIndex = 0)
        {
            // The analysis deletes shapes and text from the open presentation, and the copy under
            // a GUID name in TempFolder is what gets opened. If copying fails, the original path
            // is opened instead.
            var pptFileFullName = Path.Combine(TempFolder, Guid.NewGuid().ToString() + Path.GetExtension(filePath));
            try
            {
                File.Copy(filePath, pptFileFullName);
            }
            catch (Exception e)
            {
                pptFileFullName = filePath;
                Quanevel.Common.Utility.Logger.Log.Error("导入PPT前复制PPT文件失败", e);
            }

            double xScale = 1, yScale = 1;
            pptFilePath = pptFileFullName;
            powerPointInfo = new PowerPointInfo(pptFileFullName);
            // With IsAll, the caller's start and end indexes are ignored and the whole deck is
            // taken. Otherwise pageCount = endIndex - startIndex + 1, so slides 3 to 5 give 3
            // pages. The range is not checked against SlideCount.
            if (IsAll)
            {
                pageCount = powerPointInfo.SlideCount;
                startIndex = 1;
                endIndex = pageCount;
            }
            else
            {
                pageCount = endIndex - startIndex + 1;
            }
            // An empty range returns false before any thread starts, so actionImport is never
            // called in that case.
            if (pageCount == 0)
            {
                return false;
            }
            DesignerCanvasWidth = width;
            DesignerCanvasHeight = height;
            // A zero canvas dimension leaves that factor at 1. For example, a 960x540 slide on a
            // 1280x800 canvas gives xScale 1.333 and yScale 1.481.
            if (width != 0)
            {
                xScale = width / powerPointInfo.SlideWidth;
            }
            if (height != 0)
            {
                yScale = height / powerPointInfo.SlideHeight;
            }
            double dx = 0, dy = 0;
            // The smaller factor wins so the slide fits both ways, and the slack on the other axis
            // is split evenly. Continuing the example, yScale becomes 1.333 and dy = (800 -
            // 540*1.333)/2 = 40.
            if (xScale > yScale)
            {
                xScale = yScale;
                dx = (width - powerPointInfo.SlideWidth * xScale) / 2;
            }
            else if (xScale < yScale)
            {
                yScale = xScale;
                dy = (height - powerPointInfo.SlideHeight * yScale) / 2;
            }

            // Scale is stored only after xScale and yScale have been made equal, so the static
            // value is the uniform factor.
            Scale = xScale;
            rangeStart = startIndex;
            rangeEnd = endIndex;
            shapePropertyFormat = new ShapePropertyFormat(xScale, yScale, dx, dy);
            // Must run before any slide is analysed, because DealMediaShape reads isUnZip to
            // decide whether embedded media can be located.
            UnZipAndInitPath();//XML解析
            // Pre-filled so that every worker thread finds its slot, and so that GetRun can read
            // PageGuid of other pages while they are still being parsed.
            PageInfoArray = new PageInfo[pageCount];
            for (int i = 0; i < pageCount; i++)
            {
                PageInfoArray[i] = new PageInfo();
            }
            int pageIndex = 0;
            // pageIndex grows only for slides inside the range, so it equals SlideIndex -
            // startIndex. Each call only starts a thread, so this method returns true before
            // parsing ends and the result arrives later through actionImport.
            foreach (Slide item in powerPointInfo.Presentation.Slides)
            {
                if (item.SlideIndex >= startIndex && item.SlideIndex <= endIndex)
                {
                    AnalysisPowerPoint(item, pageIndex++, CurrentID);
                }
            }
            return true;
        }

        /// <summary>
        /// 打开ppt
        /// </summary>
        /// <param name="reTry">重试</param>
        private void OpenPowerPointFile(bool reTry = false)
        {
            // Retry pass. It reopens the working copy and walks the imported slides with indices counted
            // from 0. Pages already recorded in PageList are skipped inside the thread, so only
            // pages that failed are parsed again.
            pageSucc = 0;
            // A new PowerPointInfo is needed because the thread that completed the previous pass
            // closed the presentation and set this field to null.
            powerPointInfo = new PowerPointInfo(pptFilePath);
            int index = 0;
            foreach (Slide item in powerPointInfo.Presentation.Slides)
            {
                if (item.SlideIndex >= rangeStart && item.SlideIndex <= rangeEnd)
                {
                    // index counts from 0 again, so each slide lands in the same slot as in the
                    // first pass and matches the entries in PageList.
                    AnalysisPowerPoint(item, index++, CurrentID);
                }
            }
        }
        /// <summary>
        /// 解析幻灯片
        /// </summary>
        /// <param name="slide"></param>
        /// <param name="currentID"></param>
        private void AnalysisPowerPoint(Slide slide, int index, int currentID)
        {
            // Worker for one slide. index is the slide's slot in PageInfoArray, and currentID is
            // the failure counter as it stood when this pass began.
            Thread thread = new Thread(() =>
            {
                try
                {
                    //重试情况下已解析过的页不再解析
                    bool parsed;
                    lock (PageList)
                    {
                        parsed = PageList.Contains(index);
                    }
                    if (!parsed)
                    {
                        // Slots are normally pre-filled by OpenPowerPointFile. This only covers a
                        // missing entry.
                        if (PageInfoArray[index] == null)
                        {
                            PageInfoArray[index] = new PageInfo();
                        }
                        // The index is recorded in PageList only after AnalysisSlide returns
                        // without throwing. A page that fails stays out of the list and is parsed
                        // again if a retry pass happens.
                        AnalysisSlide(slide, index);
                        lock (PageList)
                        {
                            PageList.Add(index);
                        }
                    }
                }
                catch (COMException)
                {
                    //重试
                    lock (objLock)
                    {
                        // A COM failure moves CurrentID past the currentID captured for this pass,
                        // and that is what triggers a retry. Other exceptions are only logged and
                        // do not cause a retry on their own.
                        CurrentID++;
                    }
                }
                catch (Exception e)
                {
                    Quanevel.Common.Utility.Logger.Log.Error("解析PPT页失败", e);
                }
                // Runs after success and failure alike. pageSucc therefore reaches pageCount only
                // once every thread of the pass has finished, whatever each one's outcome.
                lock (objLock)
                {
                    pageSucc++;
                    if (pageSucc == pageCount)
                    {
                        powerPointInfo.Close();
                        powerPointInfo = null;
                        // Trace: the first pass has RetryTimes 1, and a failure raises it to 2 and
                        // retries. The passes with 2 and 3 may also retry, while a failure with
                        // RetryTimes 4 falls through to Import with whatever pages parsed.
                        if (CurrentID > currentID && RetryTimes <= 3)
                        {
                            //重试
                            RetryTimes++;
                            // This thread still holds objLock through the sleep and the Invoke.
                            // Threads of the new pass that finish early wait at the lock until
                            // OpenPowerPointFile returns on the UI thread.
                            CurrentID++;
                            //等待2秒
                            Thread.Sleep(2000);
                            winMain.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    OpenPowerPointFile(false);
                                }
                                catch (Exception e)
                                {
                                    Quanevel.Common.Utility.Logger.Log.Error("导入PPT失败", e);
                                    // A failure to reopen ends the import, and the callback
                                    // receives null instead of a partial array.
                                    Import(null);
                                }
                            }));
                        }
                        else
                        {
                            // Pages that failed in every pass keep the empty PageInfo created for
                            // their slot.
                            Import(PageInfoArray);
                        }
                    }
                }
            });
            // Each worker drives PowerPoint through COM from its own thread, and the thread is
            // given an STA apartment before it starts.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
        /// <summary>
        /// Does nothing when no callback has been assigned.
        /// </summary>
        private void Import(PageInfo[] infos) {
            if (actionImport != null)
            {
                actionImport(infos);
            }
        }
        /// <summary>
        /// 分析组合元素
        /// </summary>
        /// <param name="slide"></param>
        /// <param name="GroupShape"></param>
        /// <param name="ShapeInfoList"></param>
        /// <param name="AnimationList"></param>
        /// <param name="GroupParasAnimation"></param>
        private void AnylysisChildSlide(Slide slide, Shape GroupShape, List<ShapeInfo> ShapeInfoList, List<AnimationParas> AnimationList, List<AnimationParas> GroupParasAnimation)
        {
            // Flattens a group by one level: each child becomes its own entry, and a nested group
            // falls to the default branch and is exported as a single image. The children's own
            // animations are not looked up. Instead, the group's animations are attached to the
            // list of all child IDs.
            if (GroupShape.GroupItems.Count > 0)
            {
                // At most one media analyser is created per group, on the first media child.
                PPTMediaAnalyser media = null;
                List<string> GroupList = new List<string>();
                foreach (Shape shape in GroupShape.GroupItems)
                {
                    ShapeInfo info = new ShapeInfo() { ShapeID = Guid.NewGuid().ToString("N") };
                    ShapeInfo textInfo = new ShapeInfo() { ShapeID = Guid.NewGuid().ToString("N") };

                    ShapePropertys propertys = shapePropertyFormat.Format(shape, slide);
                    switch (shape.Type)
                    {
                        case MsoShapeType.msoMedia://media
                            if (media == null)
                            {
                                media = new PPTMediaAnalyser(powerPointInfo.FileName);
                            }
                            // Children pass 0 as the page index, while top-level media in
                            // AnalysisSlide pass the real page slot.
                            if (!DealMediaShape(shape, propertys, info, media, 0))
                            {
                                //多媒体对象解析出错，改用图片显示
                                DealDefaultShape(shape, propertys, info, textInfo);
                            }
                            break;
                        case MsoShapeType.msoPicture:
                            DealDefaultShape(shape, propertys, info, textInfo);
                            break;
                        case MsoShapeType.msoPlaceholder:
                        case MsoShapeType.msoTextEffect:
                        case MsoShapeType.msoTextBox:
                            if (shape.HasTextFrame != MsoTriState.msoTrue)
                            {
                                DealDefaultShape(shape, propertys, info, textInfo);
                            }
                            else if (shape.TextFrame.Orientation == MsoTextOrientation.msoTextOrientationHorizontal)
                            {
                                DealTextShape(shape, propertys, info);
                                // The text box grows by 2 on every side. For example, 100x20 at
                                // (10,10) becomes 104x24 at (8,8).
                                propertys.Width += 4;
                                propertys.Height += 4;
                                propertys.Left = propertys.Left - 2;
                                propertys.Top = propertys.Top - 2;
                            }
                            else
                            {
                                DealDefaultShape(shape, propertys, info, textInfo);
                            }
                            break;
                        case MsoShapeType.msoLine:
                            DealLineShape(shape, propertys, info);
                            break;
                        default:
                            // hasText true lets DealDefaultShape split any text into its own layer
                            // on top of the exported picture.
                            DealDefaultShape(shape, propertys, info, textInfo, true);
                            break;
                    }
                    // Children that produced no ShapeType are dropped: tiny shapes, empty text, or
                    // a failed export. Their IDs stay out of GroupList.
                    if (!string.IsNullOrEmpty(info.ShapeType))
                    {
                        info.Propertys = propertys;
                        GroupList.Add(info.ShapeID);
                        ShapeInfoList.Add(info);
                    }
                    if (!string.IsNullOrEmpty(textInfo.ShapeType))
                    {
                        ShapeInfoList.Add(textInfo);
                        GroupList.Add(textInfo.ShapeID);
                    }
                }
                // Every group animation gets its own copy of the child-ID list and one shared new
                // GroupID. Each is added to AnimationList before its name is adjusted. It is the
                // same object, so the list sees the change.
                if (GroupParasAnimation != null && GroupParasAnimation.Count > 0)
                {
                    Guid guid = Guid.NewGuid();
                    string GroupID = guid.ToString("N");

                    foreach (var paramAnimation in GroupParasAnimation)
                    {
                        paramAnimation.GroupList = new List<string>();
                        foreach (string item in GroupList)
                        {
                            paramAnimation.GroupList.Add(item);
                        }
                        paramAnimation.GroupID = GroupID;//组id

                        AnimationList.Add(paramAnimation);
                        //EXIT兼容IN解析组合动画不出现的情况
                        if (paramAnimation.Exit == 0)
                        {
                            // Only fade and fly survive for a group. Any other entrance, such as
                            // zoomIn, becomes fadeIn, and any other exit becomes fadeOut.
                            if (paramAnimation.Name != "fadeIn" && paramAnimation.Name != "flyIn")
                            {
                                paramAnimation.Name = "fadeIn";
                            }
                        }
                        else if (paramAnimation.Exit == 1)
                        {
                            if (paramAnimation.Name != "fadeOut" && paramAnimation.Name != "flyOut")
                            {
                                paramAnimation.Name = "fadeOut";
                            }
                        }
                    }
                }
                else
                {
                    // With no animation on the group, a bare AnimationParas still records which
                    // children belong together. Its other fields keep their default values.
                    Guid guid = Guid.NewGuid();
                    string GroupID = guid.ToString("N");

                    AnimationParas Animaitionparas=new AnimationParas();
                    Animaitionparas.GroupList = new List<string>();
                    foreach (string item in GroupList)
                    {
                        Animaitionparas.GroupList.Add(item);
                    }
                    Animaitionparas.GroupID = GroupID;//组id
                    AnimationList.Add(Animaitionparas);
                }
            }
        }
        /// <summary>
        /// Parses one slide into PageInfoArray[index]. Shapes come from
        /// powerPointInfo.GetSlideAllShapes, and then the slide image is exported after those
        /// shapes are deleted.
        /// </summary>
        private void AnalysisSlide(Slide slide, int index)
        {
            List<Effect> effectlist = new List<Effect>();
            var transitionEffect = slide.SlideShowTransition.EntryEffect;

            // Reading EffectType and EffectParameters inside the try drops any effect whose
            // properties throw. LoadAnimationInfo therefore only sees effects it can read.
            foreach (Effect effect in slide.TimeLine.MainSequence)
            {
                try
                {
                    MsoAnimEffect effect1 =  effect.EffectType;
                    var EffectParameters = effect.EffectParameters;
                    effectlist.Add(effect);
                }
                catch { }
            }

            //循环解析幻灯片中的每个对象
            List<Shape> items = powerPointInfo.GetSlideAllShapes(slide.Shapes);
            // One media analyser per slide, created on the first media shape.
            PPTMediaAnalyser media = null;
            List<ShapeInfo> ShapeInfoList = new List<ShapeInfo>();
            List<AnimationParas> AnimationList = new List<AnimationParas>();
            List<AnimationParas> GroupParasAnimation = null;
            foreach (Shape shape in items)
            {
                ShapeInfo info = new ShapeInfo() { ShapeID = Guid.NewGuid().ToString("N") };
                // Reset for every shape, so a previous shape's animations can never be attached to
                // this one.
                GroupParasAnimation = null;
                if (effectlist.Count > 0)
                {
                    try
                    {
                        // Animation lookup failures are only logged, and the shape is still parsed
                        // without animation.
                        GroupParasAnimation = LoadAnimationInfo(shape, info.ShapeID, effectlist);
                    }
                    catch (Exception ex)
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("powerpointanylyese 分析加载 LoadAnimationInfo：" + ex.Message);
                    }
                }
                ShapeInfo textInfo = new ShapeInfo() { ShapeID = Guid.NewGuid().ToString("N") };
                // The position is computed before the switch, and the text and callout branches
                // then adjust it in place.
                ShapePropertys propertys = shapePropertyFormat.Format(shape, slide);
                switch (shape.Type)
                {
                    case MsoShapeType.msoMedia://media
                        if (media == null)
                        {
                            media = new PPTMediaAnalyser(powerPointInfo.FileName);
                        }
                        if (!DealMediaShape(shape, propertys, info, media, index))
                        {
                            //多媒体对象解析出错，改用图片显示
                            DealDefaultShape(shape, propertys, info, textInfo);
                        }
                        break;
                    case MsoShapeType.msoPicture:
                        DealDefaultShape(shape, propertys, info, textInfo);
                        break;
                    case MsoShapeType.msoPlaceholder:
                    case MsoShapeType.msoTextEffect:
                    case MsoShapeType.msoTextBox:
                        // The orientation is logged only for shapes that have a text frame.
                        if (shape.HasTextFrame == MsoTriState.msoTrue)
                        {
                            Quanevel.Common.Utility.Logger.Log.Info("----------------当前解析的文本框对象：" + shape.TextFrame.Orientation.ToString());
                        }
                        if (shape.HasTextFrame != MsoTriState.msoTrue)
                        {
                            DealDefaultShape(shape, propertys, info, textInfo);
                        }
                        else if (shape.TextFrame.Orientation == MsoTextOrientation.msoTextOrientationHorizontal)
                        {
                            // Only horizontal text becomes an editable text box. Vertical text,
                            // and shapes without a text frame, are exported as images.
                            DealTextShape(shape, propertys, info);
                            propertys.Width += 4;
                            propertys.Height += 4;
                            propertys.Left = propertys.Left - 2;
                            propertys.Top = propertys.Top - 2;
                        }
                        else
                        {
                            DealDefaultShape(shape, propertys, info, textInfo);
                        }
                        break;
                    case MsoShapeType.msoLine:
                        DealLineShape(shape, propertys, info);
                        break;
                    case MsoShapeType.msoGroup://group
                        // A presentation whose Version is 12 or lower, or a group with any 3D
                        // rotation, is exported as one picture instead of being split.
                        if (powerPointInfo.Version <= 12)
                        {
                            //低版本不处理
                            DealDefaultShape(shape, propertys, info, textInfo);
                        }
                        else if (shape.ThreeD.RotationX != 0 ||
                                  shape.ThreeD.RotationY != 0 ||
                                  shape.ThreeD.RotationZ != 0)
                        {
                            //转化成微软时不处理
                            DealDefaultShape(shape, propertys, info, textInfo);
                        }
                        else
                        {
                            try
                            {
                                // Children go into local lists first. A failure partway through
                                // therefore discards all of them, and the catch exports the whole
                                // group as one image instead. After a split, info keeps an empty
                                // ShapeType, so nothing more is added for the group itself.
                                List<ShapeInfo> groupInfoList = new List<ShapeInfo>();
                                List<AnimationParas> groupAnimationList = new List<AnimationParas>();
                                AnylysisChildSlide(slide, shape, groupInfoList, groupAnimationList, GroupParasAnimation);
                                ShapeInfoList.AddRange(groupInfoList);
                                AnimationList.AddRange(groupAnimationList);
                            }
                            catch
                            {
                                //组合元素无法识别出效果的出来，做图片来处理
                                DealDefaultShape(shape, propertys, info, textInfo);
                            }
                        }
                        break;
                    default:
                        DealDefaultShape(shape, propertys, info, textInfo, true);
                        break;
                }
                // The image or line entry is added before its text layer, so the text layer comes
                // later in ShapeList.
                if (!string.IsNullOrEmpty(info.ShapeType))
                {
                    info.Propertys = propertys;
                    ShapeInfoList.Add(info);
                    if (GroupParasAnimation != null && GroupParasAnimation.Count > 0)
                    {
                        // Without a text layer, the animations are added as built by
                        // LoadAnimationInfo and still target info.ShapeID.
                        if (string.IsNullOrEmpty(textInfo.ShapeType))
                        {
                            foreach (var tempItem in GroupParasAnimation)
                            {
                                AnimationList.Add(tempItem);
                            }
                        }
                        else
                        {
                            // With a text layer, each animation is moved to the text entry, lists
                            // both IDs, and shares a new GroupID, so image and text animate
                            // together. Their names are then limited to fade and fly as for
                            // groups.
                            Guid guid = Guid.NewGuid();
                            string GroupID = guid.ToString("N");

                            foreach (var paramAnimation in GroupParasAnimation)
                            {
                                paramAnimation.GroupList = new List<string>();
                                paramAnimation.GroupList.Add(info.ShapeID);
                                paramAnimation.GroupList.Add(textInfo.ShapeID);

                                paramAnimation.ShapeID = textInfo.ShapeID;
                                paramAnimation.GroupID = GroupID;//组id
                                AnimationList.Add(paramAnimation);
                                //EXIT兼容IN解析组合动画不出现的情况
                                if (paramAnimation.Exit == 0)
                                {
                                    if (paramAnimation.Name != "fadeIn" && paramAnimation.Name != "flyIn")
                                    {
                                        paramAnimation.Name = "fadeIn";
                                    }
                                }
                                else if (paramAnimation.Exit == 1)
                                {
                                    if (paramAnimation.Name != "fadeOut" && paramAnimation.Name != "flyOut")
                                    {
                                        paramAnimation.Name = "fadeOut";
                                    }
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(textInfo.ShapeType))
                    {
                        ShapeInfoList.Add(textInfo);
                    }
                }
                else if (!string.IsNullOrEmpty(textInfo.ShapeType))
                {
                    // Only the text layer survived, for example because the picture was fully
                    // transparent. Its animations are moved to the text entry without grouping.
                    if (GroupParasAnimation != null && GroupParasAnimation.Count > 0)
                    {
                        foreach (var paramAnimation in GroupParasAnimation)
                        {
                            paramAnimation.ShapeID = textInfo.ShapeID;
                            AnimationList.Add(paramAnimation);
                        }
                    }
                    ShapeInfoList.Add(textInfo);
                }
            }
            // Deleting every parsed shape, after DealDefaultShape has already removed split-out
            // text, leaves only the rest of the slide for the background export. This changes the
            // open presentation, which is the working copy unless copying failed.
            foreach (Shape shape in items)
            {
                shape.Delete();
            }
            //获取页解析后的信息
            PageInfo pageInfo = PageInfoArray[index];
            string path = TempFolder;
            string picPath = Path.Combine(path, string.Format("{0}.png", Guid.NewGuid()));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            ((_Slide)slide).Export(picPath, "png");
            // If the export produced no file, the page keeps its default background fields.
            if (!string.IsNullOrEmpty(picPath) && File.Exists(picPath))
            {
                pageInfo.BackgroundImage = picPath;
                pageInfo.BackgroundType = "image";
            }
            pageInfo.ShapeList = ShapeInfoList;
            pageInfo.AnimationParasList = AnimationList;
        }
        /// <summary>
        /// 处理ppt中的line形状
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="propertys"></param>
        /// <param name="info"></param>
        private void DealLineShape(Shape shape, ShapePropertys propertys, ShapeInfo info)
        {
            // A zero or negative weight gives no entry: ShapeType stays empty and the caller drops
            // the line.
            float weight = shape.Line.Weight;
            if (weight <= 0)
            {
                return;
            }
            // The points are relative to the shape's own box, with origin 0,0, using the scaled
            // size.
            double width = propertys.Width;
            double height = propertys.Height;
            //针对反方向线条处理
            double left = 0;
            double top = 0;
            //方向不反
            Point pStart;
            Point pEnd;
            // The flips pick which corners the line joins. For width 100 and height 50 with only a
            // horizontal flip, it runs from (100,0) to (0,50).
            if (shape.HorizontalFlip == MsoTriState.msoFalse && shape.VerticalFlip == MsoTriState.msoFalse)
            {
                pStart = new Point(left, top);
                pEnd = new Point(left + width, top + height);
            }
            //横向与竖向反向
            else if (shape.HorizontalFlip == MsoTriState.msoTrue && shape.VerticalFlip == MsoTriState.msoTrue)
            {
                pStart = new Point(left + width, top + height);
                pEnd = new Point(left, top);

            }
            else if (shape.HorizontalFlip == MsoTriState.msoTrue)
            {
                pStart = new Point(left + width, top);
                pEnd = new Point(left, top + height);
            }
            //竖向反
            else
            {
                pStart = new Point(left, top + height);
                pEnd = new Point(left + width, top);
            }

            // A triangle arrowhead at either end gives the arrow variant. Every other arrowhead
            // style is drawn as a plain line.
            if (shape.Line.BeginArrowheadStyle.Equals(MsoArrowheadStyle.msoArrowheadTriangle) || shape.Line.EndArrowheadStyle.Equals(MsoArrowheadStyle.msoArrowheadTriangle))
            {
                info.ShapeType = "shapetriangleline";
            }
            else
            {
                info.ShapeType = "shapeline";
            }

            // The order of Values is the contract read by consumers: start, end, RGB, opacity,
            // weight, dash style. Opacity is 1 - transparency, so 0.25 gives 0.75. Weight is not
            // scaled.
            info.Add(pStart);
            info.Add(pEnd);
            info.Add(shape.Line.ForeColor.RGB);
            info.Add(1 - shape.Line.Transparency);
            info.Add(weight);
            info.Add((int)shape.Line.DashStyle);
        }

        /// <summary>
        /// 处理ppt中的动画
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="ShapeID"></param>
        /// <returns></returns>
        public List<AnimationParas> LoadAnimationInfo(Shape shape, string ShapeID, List<Effect> effectlist)
        {
            // Scans the slide's effects in sequence order and keeps only the first entrance and
            // the first exit effect that target this shape. Later effects of the same kind are
            // ignored once the flag is cleared.
            bool isEntry = true;
            bool isExit = true;

            List<AnimationParas> propertysAnimation = new List<AnimationParas>();
            for (int i = 0; i < effectlist.Count; i++)
            {
                if (propertysAnimation.Count >= 3)//动画数组最多存储3个
                {
                    break;
                }
                Effect effect = effectlist[i];
                // Effects are matched by Shape.Id, so effects on other shapes of the slide are
                // skipped.
                if (effect.Shape.Id == shape.Id)
                {
                    if (effect.EffectType == MsoAnimEffect.msoAnimEffectFly)
                    {
                        //redion 进入动画
                        if (Convert.ToInt32(effect.Exit) == 0 & isEntry == true)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "flyIn";
                            model.ShapeID = ShapeID;
                            model.Exit = 0;
                            model.Direction = effect.EffectParameters.Direction.ToString();
                            model.Duration = effect.Timing.Duration;
                            // OrderIndex is the effect's position in the main sequence, and
                            // ClickType is the numeric trigger type. Consumers use these to order
                            // and start playback.
                            model.OrderIndex = effect.Index;
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            
                            propertysAnimation.Add(model);
                            isEntry = false;
                        }
                        //enregion
                        //redion 退出动画
                        if (Convert.ToInt32(effect.Exit) == -1 & isExit == true)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "flyOut";
                            model.ShapeID = ShapeID;
                            model.Exit = 1;
                            model.Direction = effect.EffectParameters.Direction.ToString();
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isExit = false;
                        }
                        //enregion
                    }

                    else if (effect.EffectType == MsoAnimEffect.msoAnimEffectFade)
                    {
                        //redion 进入动画
                        if (Convert.ToInt32(effect.Exit) == 0 & isEntry)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "fadeIn";
                            model.ShapeID = ShapeID;
                            model.Exit = 0;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isEntry = false;
                        }
                        //enregion
                        //redion 退出动画
                        if (Convert.ToInt32(effect.Exit) == -1 & isExit)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "fadeOut";
                            model.ShapeID = ShapeID;
                            model.Exit = 1;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isExit = false;
                        }
                        //enregion
                    }

                    else if (effect.EffectType == MsoAnimEffect.msoAnimEffectWipe)
                    {
                        //redion 进入动画
                        if (Convert.ToInt32(effect.Exit) == 0 & isEntry)
                        {
                            AnimationParas model = new AnimationParas();
                            // Wipe maps to erase, and like fly and random bars it keeps the
                            // effect's Direction. Zoom, float and fade carry no direction.
                            model.Name = "eraseIn";
                            model.Exit = 0;
                            model.ShapeID = ShapeID;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.Direction = effect.EffectParameters.Direction.ToString();
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isEntry = false;
                        }
                        //enregion
                        if (Convert.ToInt32(effect.Exit) == -1 & isExit)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "eraseOut";
                            model.ShapeID = ShapeID;
                            model.Exit = 1;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.Direction = effect.EffectParameters.Direction.ToString();
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isExit = false;
                        }
                        //enregion
                    }

                    else if (effect.EffectType == MsoAnimEffect.msoAnimEffectFadedZoom)
                    {
                        //redion 进入动画
                        if (Convert.ToInt32(effect.Exit) == 0 & isEntry)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "zoomIn";
                            model.ShapeID = ShapeID;
                            model.Exit = 0;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isEntry = false;
                        }
                        //enregion
                        if (Convert.ToInt32(effect.Exit) == -1 & isExit)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "zoomOut";
                            model.ShapeID = ShapeID;
                            model.Exit = 1;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isExit = false;
                        }
                    }

                    else if (effect.EffectType == MsoAnimEffect.msoAnimEffectRandomBars)
                    {
                        //redion 进入动画
                        if (Convert.ToInt32(effect.Exit) == 0 & isEntry)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "lineIn";
                            model.ShapeID = ShapeID;
                            model.Exit = 0;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.Direction = effect.EffectParameters.Direction.ToString();
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isEntry = false;
                        }
                        //enregion
                        if (Convert.ToInt32(effect.Exit) == -1 & isExit)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "lineOut";
                            model.ShapeID = ShapeID;
                            model.Exit = 1;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.Direction = effect.EffectParameters.Direction.ToString();
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isExit = false;
                        }
                    }

                    else if (effect.EffectType == MsoAnimEffect.msoAnimEffectAscend)
                    {
                        //redion 进入动画
                        if (Convert.ToInt32(effect.Exit) == 0 & isEntry)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "floatUp";
                            model.ShapeID = ShapeID;
                            model.Exit = 0;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isEntry = false;
                        }
                        //enregion
                        if (Convert.ToInt32(effect.Exit) == -1 & isExit)
                        {
                            AnimationParas model = new AnimationParas();
                            model.Name = "floatOut";
                            model.ShapeID = ShapeID;
                            model.Exit = 1;
                            model.Duration = effect.Timing.Duration;
                            model.OrderIndex = effect.Index;
                            model.ClickType = Convert.ToInt32(effect.Timing.TriggerType);
                            propertysAnimation.Add(model);
                            isExit = false;
                        }
                    }

                    else if (effect.EffectType == MsoAnimEffect.msoAnimEffectMediaPlay
                        || effect.EffectType == MsoAnimEffect.msoAnimEffectMediaStop
                        || effect.EffectType == MsoAnimEffect.msoAnimEffectMediaPause)
                    {
                        // Media play, stop and pause yield no entry and do not use up the entrance
                        // or exit slot.
                        continue;
                    }
                    else
                    {
                        // Any other effect becomes a fade. An emphasis effect such as Spin has
                        // Exit false, so it becomes fadeIn here if no entrance was taken yet.
                        if (Convert.ToInt32(effect.Exit) == 0 & isEntry)
                        {
                            AnimationParas model = new AnimationParas()
                            {
                                Name = "fadeIn",
                                ShapeID = ShapeID,
                                Exit = 0,
                                Duration = effect.Timing.Duration,
                                OrderIndex = effect.Index,
                                ClickType = Convert.ToInt32(effect.Timing.TriggerType)
                            };
                            propertysAnimation.Add(model);
                            isEntry = false;
                        }
                        if (Convert.ToInt32(effect.Exit) == -1 & isExit)
                        {
                            AnimationParas model = new AnimationParas()
                            {
                                Name = "fadeOut",
                                ShapeID = ShapeID,
                                Exit = 1,
                                Duration = effect.Timing.Duration,
                                OrderIndex = effect.Index,
                                ClickType = Convert.ToInt32(effect.Timing.TriggerType)
                            };
                            propertysAnimation.Add(model);
                            isExit = false;
                        }
                    }
                }
            }
            return propertysAnimation;
        }
        /// <summary>
        /// 处理ppt中的文本
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="propertys"></param>
        /// <param name="info"></param>
        private void DealTextShape(Shape shape, ShapePropertys propertys, ShapeInfo info, bool showBorder = true)
        {
            try
            {
                // A frame with no text returns with ShapeType still empty, so the caller drops the
                // text entry.
                if (shape.TextFrame.HasText != MsoTriState.msoTrue || shape.TextFrame.TextRange.Text.Length == 0)
                {
                    return;
                }

                Exception ex = null;
                List<Block> blocks = null;
                // ParsePPTText builds WPF flow elements and looks up an application resource, so
                // it runs on the window's dispatcher. Its exception is captured and rethrown here,
                // so the outer catch logs it and leaves ShapeType unset.
                winMain.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        blocks = ParsePPTText(shape.TextFrame.TextRange);
                    }
                    catch (Exception e)
                    {
                        ex = e;
                    }
                }));
                if (ex != null)
                {
                    throw ex;
                }
                // Layout of Values: [0] blocks, [1] fill transparency or -1, [2] fill RGB or 0,
                // [3] line transparency or -1, [4] line RGB or 0, then an optional anchor.
                // DealDefaultShape overwrites index 1 to drop the fill.
                info.ShapeType = "textbox";
                info.Add(blocks);
                // Only a visible solid fill is kept. Gradient, picture and other fills are given
                // as -1.
                if (shape.Fill.Type == MsoFillType.msoFillSolid && shape.Fill.Visible == MsoTriState.msoTrue)
                {
                    info.Add(shape.Fill.Transparency);
                    info.Add(shape.Fill.ForeColor.RGB);
                }
                else
                {
                    info.Add((float)-1);
                    info.Add(0);
                }
                // DealDefaultShape passes false because the border is already part of the exported
                // picture.
                if (showBorder && shape.Line.Visible == MsoTriState.msoTrue)
                {
                    info.Add(shape.Line.Transparency);
                    info.Add(shape.Line.ForeColor.RGB);
                }
                else
                {
                    info.Add((float)-1);
                    info.Add(0);
                }
                // A vertical anchor is recorded only when the box does not resize to fit its text.
                // A top anchor adds nothing, so Values then has five items.
                if (shape.TextFrame.AutoSize != PpAutoSize.ppAutoSizeShapeToFitText)
                {
                    if (shape.TextFrame.VerticalAnchor == MsoVerticalAnchor.msoAnchorBottom)
                    {
                        info.Add("bottom");
                    }
                    else if (shape.TextFrame.VerticalAnchor == MsoVerticalAnchor.msoAnchorMiddle)
                    {
                        info.Add("middle");
                    }
                }
            }
            catch (Exception e)
            {
                Quanevel.Common.Utility.Logger.Log.Error("解析PPT文件中的文本控件出现异常", e);
            }
        }

        /// <summary>
        /// 处理ppt中的多媒体
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="propertys"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool DealMediaShape(Shape shape, ShapePropertys propertys, ShapeInfo info, PPTMediaAnalyser media, int index = 0)
        {
            try
            {
                string fileName = string.Empty;
                // A linked file takes priority. Otherwise embedded media is looked up by slide
                // index in the unpacked package, and only if unpacking succeeded.
                if (CheckLinkFormat(shape))
                {
                    fileName = shape.LinkFormat.SourceFullName;
                }
                else if (isUnZip)
                {
                    fileName = media.GetMediaFullPath(propertys.SlideIndex);
                }
                // If no existing file is found, false is returned and the caller exports the shape
                // as an image instead.
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    // Files outside TempFolder are copied in under their own file name,
                    // overwriting any earlier file with that name.
                    if (!fileName.StartsWith(TempFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        string tempMedia = Path.Combine(TempFolder, Path.GetFileName(fileName));
                        File.Copy(fileName, tempMedia, true);
                        fileName = tempMedia;
                    }
                    info.ShapeType = "media";
                    // Layout of Values: path, loop flag, StopAfterSlides, page slot (0 for group
                    // children), and pageCount.
                    info.Add(fileName);
                    info.Add(shape.AnimationSettings.PlaySettings.LoopUntilStopped == MsoTriState.msoTrue);
                    info.Add(shape.AnimationSettings.PlaySettings.StopAfterSlides);
                    info.Add(index);
                    info.Add(pageCount);
                    return true;
                }
            }
            catch (Exception e)
            {
                Quanevel.Common.Utility.Logger.Log.Error("解析PPT文件中的多媒体控件出现异常", e);
            }
            return false;
        }

        /// <summary>
        /// 处理PPT文件中的默认形状
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="propertys"></param>
        /// <param name="info"></param>
        /// <param name="infoText"></param>
        /// <param name="hasText"></param>
        private void DealDefaultShape(Shape shape, ShapePropertys propertys, ShapeInfo info, ShapeInfo infoText, bool hasText = false)
        {
            // Width and height here are in slide units, before scaling. A shape is skipped only
            // when both are under 5, so a 2x100 shape is still exported.
            if (shape.Width < 5 && shape.Height < 5)
            {
                return;
            }
            //判断是否是H5++++++++++++++++++++++
            if (shape.Type == MsoShapeType.msoPicture || shape.Type == MsoShapeType.msoOLEControlObject)
            {
                // A non-empty FileData tag other than "default" makes the shape an h5 entry.
                // Values containing one of the three listed page names are stored as they are, and
                // anything else is passed to ZipFileHelper.BuildFile, whose output path in
                // TempFolder is stored.
                string h5key = shape.Tags["FileData"];

                if (!string.IsNullOrEmpty(h5key) && h5key != "default")
                {
                    bool isH5 = false;
                    try
                    {
                        string tirfilepath = string.Empty;
                        if (h5key.IndexOf("netpad.html") != -1 || h5key.IndexOf("thirdInnerPad.html") != -1 || h5key.IndexOf("presentationPlay.html") != -1)
                        {
                            //这里放进去的是htmlLink
                            tirfilepath = h5key;
                        }
                        else
                        {
                            tirfilepath = ZipFileHelper.BuildFile(h5key, TempFolder);
                        }

                        info.Add(tirfilepath);
                        info.ShapeType = "h5";
                        isH5 = true;
                    }
                    catch (Exception e)
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("DealDefaultShape异常，生成tir文件失败", e);
                    }
                    // If BuildFile throws, isH5 stays false and the shape falls through to an
                    // ordinary picture export.
                    if (isH5)
                    {
                        return;
                    }
                }
            }

            // Only the default branch passes hasText, and groups are excluded. The text then
            // becomes its own text-box layer over the picture.
            if (hasText && shape.Type != MsoShapeType.msoGroup)
            {
                DealTextShape(shape, propertys, infoText, false); //分两层解析，文本与形状

                if (!string.IsNullOrEmpty(infoText.ShapeType))
                {
                    // The fill transparency is set to -1 so the text layer is drawn without fill,
                    // because the picture below already shows it.
                    infoText.Values[1] = -1f;
                    try
                    {
                        // The text layer gets its own rectangle and one higher z-order, so it sits
                        // above the picture. Auto-size is turned off before DeleteText so removing
                        // the text does not shrink the shape before export.
                        var textRect = shapePropertyFormat.GetTextRangePropertys(propertys, shape.TextFrame.TextRange);
                        textRect.ZOrderPosition++;
                        infoText.Propertys = textRect;
                        shape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
                        shape.TextFrame.DeleteText();
                    }
                    catch (Exception ex)
                    {
                        // If any step fails, the text layer is dropped. If DeleteText was not
                        // reached, the text stays in the exported picture instead.
                        Quanevel.Common.Utility.Logger.Log.Error(ex);
                        infoText.ShapeType = null;
                    }
                }
            }
            try
            {
                string name = string.Format("{0}.png", Guid.NewGuid());
                string path = TempFolder;
                string picPath = Path.Combine(path, name);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);//路径不存在，创建路径
                }
                // The export is relative to the slide, and the PNG goes to TempFolder under a GUID
                // name.
                shape.Export(picPath, PpShapeFormat.ppShapeFormatPNG, 0, 0, PpExportMode.ppRelativeToSlide);
                if (!File.Exists(picPath))
                {
                    return;
                }
                // When a text layer exists and ImageHelper reports the picture as transparent, no
                // image entry is made and only the text layer remains.
                if (!string.IsNullOrEmpty(infoText.ShapeType) && ImageHelper.IsTransparent(picPath))
                {

                    return;
                }
                info.ShapeType = "image";
                info.Add(picPath);
                {
                    string autoShapeType = "";
                    try
                    {
                        // AutoShapeType can throw for some shape kinds. The name then stays empty
                        // and the shape is never treated as a callout.
                        autoShapeType = shape.AutoShapeType.ToString();
                    }
                    catch
                    {

                    }
                    // The picture of a callout includes its pointer, so its size can differ from
                    // the shape box. The code resizes the entry to the picture's size times Scale
                    // and may shift it left or up.
                    if (shape.Type != MsoShapeType.msoGroup && autoShapeType.Contains("Callout"))//判断是否是标注类形状
                    {
                        Adjustments adjustments = shape.Adjustments;//标注中的锚点坐标，用来判断先重绘方向
                        System.Windows.Size orgSize = Utils.GetImgSize(picPath);//由于图片过小会导致getImgSize获取不到真实尺寸
                        double width1 = orgSize.Width * Scale;//重绘图片的宽高
                        double height1 = orgSize.Height * Scale;

                        // When IsWps is true and the picture is more than twice the shape's width,
                        // the shape's own size times Scale is used instead.
                        if (powerPointInfo.IsWps() && width1 > shape.Width * 2)//适应wps
                        {
                            width1 = shape.Width * Scale;
                            height1 = shape.Height * Scale;
                        }
                        if (powerPointInfo.Version >= 15)//适应office2013
                        {
                            // For example, a 200x100 picture with Scale 1.5 gives 300x150, and
                            // with Version 15 or more this becomes 225x112.5.
                            width1 *= dpiScale;
                            height1 *= dpiScale;
                        }

                        double moveLeft = 0;//标注坐标偏移量
                        double moveTop = 0;

                        if (autoShapeType.Contains("LineCallout"))//计算折线标注的偏移量
                        {
                            double minLeft = 0;//标注上最靠中间的锚点。
                            double minTop = 0;
                            // Adjustments come in pairs read as top at 2i+1 and left at 2i+2.
                            // Starting the minimum at 0 means only negative, outward values count.
                            int pointCount = adjustments.Count / 2;
                            for (int i = 0; i < pointCount; i++)
                            {
                                minLeft = Math.Min(minLeft, adjustments[i * 2 + 2]);
                                minTop = Math.Min(minTop, adjustments[i * 2 + 1]);
                            }
                            //只计算负坐标
                            if (minLeft < 0)
                            {
                                // The offset is the box size times the most negative value. For
                                // example, Width 100 with a minimum of -0.3 gives moveLeft 30.
                                moveLeft = propertys.Width * Math.Abs(minLeft);
                            }
                            if (minTop < 0)
                            {
                                moveTop = propertys.Height * Math.Abs(minTop);
                            }
                        }
                        else
                        {
                            // For other callouts only the sign of the first two adjustments
                            // matters. The shift is the extra size of the picture over the box,
                            // and differences of 2 or less are ignored: a width1 of 130 against a
                            // Width of 100 gives moveLeft 30.
                            double minLeft = adjustments[1];
                            double minTop = adjustments[2];
                            if (minLeft < 0)
                            {
                                if (width1 - propertys.Width > 2)
                                {
                                    moveLeft = width1 - propertys.Width;
                                }
                            }
                            if (minTop < 0)
                            {
                                if (height1 - propertys.Height > 2)
                                {
                                    moveTop = height1 - propertys.Height;
                                }
                            }
                        }

                        // The shift is applied only when the enlarged picture would run past the
                        // canvas. When no canvas size was given these are 0, so the test passes
                        // for almost any shape.
                        if (propertys.Left + width1 > DesignerCanvasWidth)//超出边界
                        {
                            propertys.Left = propertys.Left - moveLeft;
                        }
                        if (propertys.Top + height1 > DesignerCanvasHeight)
                        {
                            propertys.Top = propertys.Top - moveTop;
                        }
                        propertys.Width = width1;
                        propertys.Height = height1;
                    }
                }

            }
            catch (Exception e)
            {
                Quanevel.Common.Utility.Logger.Log.Error("解析PPT文件中的其它控件出现异常", e);
            }
        }

        /// <summary>
        /// 解析PPT文字中的内容
        /// </summary>
        /// <param name="tr"></param>
        private List<Block> ParsePPTText(TextRange tr)
        {
            List<Block> blocks = new List<Block>();
            // Paragraphs(-1, -1) returns all paragraphs. When there is only one, the range from it
            // to the end is used instead of a one-paragraph slice.
            var paraCount = tr.Paragraphs(-1, -1).Count;
            for (int paraIndex = 1; paraIndex <= paraCount; paraIndex++)
            {
                List blist = new List();
                Block block = null;
                Paragraph p = new Paragraph();
                TextRange trPara = tr.Paragraphs(paraIndex, 1);
                if (paraCount == 1)
                {
                    trPara = tr.Paragraphs(paraIndex, -1);
                }

                // Justify is only the fallback for alignments not listed. PowerPoint justify maps
                // to Left.
                TextAlignment txtAlign = TextAlignment.Justify;

                switch (trPara.ParagraphFormat.Alignment)
                {
                    case PpParagraphAlignment.ppAlignCenter:
                        txtAlign = TextAlignment.Center;
                        break;
                    case PpParagraphAlignment.ppAlignLeft:
                    case PpParagraphAlignment.ppAlignJustify:
                        txtAlign = TextAlignment.Left;
                        break;
                    case PpParagraphAlignment.ppAlignRight:
                        txtAlign = TextAlignment.Right;
                        break;
                }
                p.TextAlignment = txtAlign;
                // FindResource throws if the paraLine style is missing, and it needs
                // Application.Current. This is why the method runs on the dispatcher.
                p.Style = System.Windows.Application.Current.FindResource("paraLine") as Style;



                // blist is created anew for each paragraph, so every bulleted paragraph becomes
                // its own List block holding one ListItem that wraps p.
                switch (trPara.ParagraphFormat.Bullet.Type)
                {
                    case PpBulletType.ppBulletMixed:
                    case PpBulletType.ppBulletUnnumbered:
                    case PpBulletType.ppBulletNumbered:
                    case PpBulletType.ppBulletPicture:
                        ListItem item = new ListItem(p);
                        if (blist.ListItems.Count == 0)
                        {
                            block = blist;
                        }
                        blist.ListItems.Add(item);
                        break;
                    case PpBulletType.ppBulletNone:
                    default:
                        if (blist.ListItems.Count > 0)//如果没有item，会引起crash
                        {
                            blist = new List();
                        }
                        block = p;
                        break;

                }
                if (block != null)
                {
                    blocks.Add(block);
                }

                // In each line, fitTextLenth is the sum of the run lengths PowerPoint reports,
                // currTextLength counts characters used so far in the line, and lastTextLength is
                // the line's own length. alltextLength keeps a running count across the paragraph,
                // which the final line needs.
                int lineCount = trPara.Lines(-1, -1).Count;
                int alltextLength = 0;
                int lastTextLength = 0;
                int currTextLength = 0;
                int fitTextLenth = 0;
                for (int lineIndex = 1; lineIndex <= lineCount; lineIndex++)
                {
                    TextRange trLine = trPara.Lines(lineIndex, 1);
                    if (lineCount == 1)
                    {
                        trLine = trPara.Lines(lineIndex, -1);
                    }
                    lastTextLength = trLine.Text.Length;

                    int runCount = trLine.Runs(-1, -1).Count;
                    currTextLength = 0;
                    fitTextLenth = 0;
                    for (int runIndex = 1; runIndex <= runCount; runIndex++)
                    {
                        TextRange trLineRun = trLine.Runs(runIndex, 1);
                        fitTextLenth += trLineRun.Text.Length;
                    }
                    for (int runIndex = 1; runIndex <= runCount; runIndex++)
                    {

                        TextRange trLineRun = trLine.Runs(runIndex, 1);
                        int fontSize = this.GetFontSize(trLineRun.Font.Size);
                        // The first run of a bulleted paragraph sets the list's font size, colour
                        // and italic, so the bullet matches the text.
                        if (lineIndex == 1 && runIndex == 1 && trPara.ParagraphFormat.Bullet.Type != PpBulletType.ppBulletNone)
                        {
                            blist.FontSize = fontSize;
                            blist.Foreground = PowerPointInfo.GrbToBrush(trLineRun.Font.Color.RGB);
                            if (trLineRun.Font.Italic == MsoTriState.msoTrue)
                            {
                                blist.FontStyle = FontStyles.Italic;
                            }
                        }
                        string txtRun = null;
                        // 段落末尾
                        if (lineIndex == lineCount && paraIndex == paraCount)
                        {
                            var txt = trPara.Lines(-1, -1).Text;
                            if (fitTextLenth > txt.Length)
                            {
                                int start = alltextLength;
                                int length = txt.Length - alltextLength;

                                if (start > txt.Length)
                                {
                                    txtRun = "";
                                }
                                else
                                {
                                    txtRun = txt.Substring(start, length);//用原始语句 更精确分析当前run的文本
                                }
                                currTextLength += txtRun.Length; // 补偿PP的分析错误                                               
                                alltextLength += txtRun.Length;
                                runIndex = runCount;
                            }
                            else
                            {
                                txtRun = trLineRun.Text;
                                currTextLength += txtRun.Length;
                                alltextLength += txtRun.Length;
                            }
                        }
                        else if (trLineRun.Text.EndsWith("\r"))
                        {
                            int addLen = 0;
                            // The last run is cut to what the line still holds. For example, line
                            // length 10, 6 used and a 7-character run meet every test, and only
                            // its first 4 characters are kept.
                            if (runIndex == runCount && trLineRun.Text.Length + currTextLength > lastTextLength && lastTextLength > currTextLength && lastTextLength - currTextLength < trLineRun.Text.Length)
                            {
                                //PP库有问题trLineRun.Text包含了下一段第一行的文本，截取正确的文本，减掉\r\r后没有正确截取文本
                                txtRun = trLineRun.Text.Substring(0, lastTextLength - currTextLength);
                                addLen = txtRun.Length;
                            }
                            else
                            {
                                addLen = trLineRun.Text.Length;
                                txtRun = trLineRun.Text.Substring(0, trLineRun.Text.Length - 1);
                            }
                            currTextLength += addLen;
                            alltextLength += addLen;
                        }
                        else
                        {
                            if (runIndex == runCount && trLineRun.Text.Length + currTextLength > lastTextLength && lastTextLength > currTextLength && lastTextLength - currTextLength < trLineRun.Text.Length)
                            {
                                //PP库有问题trLineRun.Text包含了下一段第一行的文本，截取正确的文本，减掉\r\r后没有正确截取文本
                                txtRun = trLineRun.Text.Substring(0, lastTextLength - currTextLength);
                            }
                            else
                            {
                                txtRun = trLineRun.Text;
                            }
                            currTextLength += txtRun.Length;
                            alltextLength += txtRun.Length;
                        }

                        // An empty sole run in a one-line bulleted paragraph removes that list
                        // item and adds p as a plain block, so no empty bullet shows. Other empty
                        // runs are skipped, but a paragraph's only run still yields an empty Run
                        // carrying its font.
                        if (string.IsNullOrEmpty(txtRun))
                        {
                            //还回加行
                            if (trPara.ParagraphFormat.Bullet.Type != PpBulletType.ppBulletNone && runCount == 1 && lineCount == 1)
                            {
                                blist.ListItems.LastListItem.Blocks.Remove(p);
                                blist.ListItems.Remove(blist.ListItems.LastListItem);
                                if (blist.ListItems.Count > 0)//如果没有item，会引起crash
                                {
                                    blist = new List();
                                }
                                block = p;
                                blocks.Add(block);
                            }
                            if (runIndex != 1 || runCount != 1)
                            {
                                continue;
                            }
                        }
                        string font = "";
                        // One run uses the ASCII font when both font names match or the language
                        // is US English. Otherwise the text is split at spaces, and any piece with
                        // a character above 255 takes the far-east font. For example, "Hello 世界"
                        // gives "Hello", " " and "世界".
                        if (trLineRun.Font.NameFarEast == trLineRun.Font.NameAscii || trLineRun.LanguageID == MsoLanguageID.msoLanguageIDEnglishUS)
                        {
                            font = trLineRun.Font.NameAscii;
                            Inline inline = GetRun(txtRun, font, fontSize, trLineRun);
                            p.Inlines.Add(inline);
                        }
                        else
                        {
                            foreach (var part in SplitBySpace(txtRun))
                            {
                                if (HasChinese(part))
                                {
                                    font = trLineRun.Font.NameFarEast;
                                }
                                else
                                {
                                    font = trLineRun.Font.NameAscii;
                                }
                                Inline inline = GetRun(part, font, fontSize, trLineRun);
                                p.Inlines.Add(inline);
                            }
                        }
                    }
                    // Each PowerPoint line ends with a LineBreak, including the last one, so the
                    // source wrapping is kept as hard breaks.
                    p.Inlines.Add(new LineBreak());
                }
                // Line height spreads the scaled paragraph height evenly. For example, BoundHeight
                // 60, Scale 1.5 and 3 lines give 30.
                p.LineHeight = trPara.BoundHeight * Scale / lineCount;
                p.Margin = new Thickness();
            }
            return blocks;
        }

        private Inline GetRun(string text, string font, int fontSize, TextRange trLineRun)
        {
            //添加处理从Font:华文行楷_GB2312获取到华文_GB2312导致不兼容问题
            font = font.Replace("_GB2312", "");
            // Builds one WPF Run with the run's font, weight, style, size, colour and link or
            // underline, and returns it or its topmost inline wrapper.
            Run run = new Run(text);
            run.FontFamily = new FontFamily(font);
            if (trLineRun.Font.Bold == MsoTriState.msoTrue)
            {
                run.FontWeight = FontWeights.Bold;
            }
            if (trLineRun.Font.Italic == MsoTriState.msoTrue)
            {
                run.FontStyle = FontStyles.Italic;
            }
            if (trLineRun.Font.Subscript == MsoTriState.msoTrue)
            {
                run.BaselineAlignment = BaselineAlignment.Bottom;
                // Subscript and superscript use half the size with integer division, so 25 gives
                // 12.
                run.FontSize = fontSize / 2;
            }
            else if (trLineRun.Font.Superscript == MsoTriState.msoTrue)
            {
                run.BaselineAlignment = BaselineAlignment.Top;
                run.FontSize = fontSize / 2;
            }
            else
            {
                run.FontSize = fontSize;
            }
            try
            {
                // If reading the colour fails, the run keeps its default foreground and the
                // failure is only logged.
                run.Foreground = PowerPointInfo.GrbToBrush(trLineRun.Font.Color.RGB);
            }
            catch (Exception e)
            {
                Quanevel.Common.Utility.Logger.Log.Error("trLineRun.Font.Color.RGB异常", e);
            }

            bool isLink = false;
            Microsoft.Office.Interop.PowerPoint.Hyperlink hyperlink = trLineRun.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink;
            var url = hyperlink.Address;
            // Only addresses beginning with http become external links. Anything else falls
            // through to the SubAddress check for a link to another slide.
            if (!string.IsNullOrEmpty(url) && url.StartsWith("http"))
            {
                LinkInfo lInfo = new LinkInfo();
                lInfo.Url = url;
                LinkHelper.SetUrl(run, lInfo);
                isLink = true;
            }
            else
            {
                string subAdd = hyperlink.SubAddress;
                if (!string.IsNullOrEmpty(subAdd))
                {
                    try
                    {
                        LinkInfo lInfo = new LinkInfo();
                        // The second comma field is taken as a one-based slide number. For
                        // example, field 5 with rangeStart 3 gives slot 2. Slides outside the
                        // imported range throw, the throw is logged, and no link is set.
                        int index = int.Parse(subAdd.Split(',')[1]);
                        lInfo.Url = PageInfoArray[index - rangeStart].PageGuid;
                        lInfo.IsPage = true;
                        LinkHelper.SetUrl(run, lInfo);
                        isLink = true;
                    }
                    catch (Exception e)
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("获得指定页面的ID失败", e);
                    }
                }
            }
            if (!isLink)
            {
                // Underline is applied only when the run did not become a link.
                if (trLineRun.Font.Underline == MsoTriState.msoTrue)
                {
                    run.TextDecorations.Add(new TextDecoration());
                }
            }
            // If LinkHelper placed the run inside an inline wrapper, the outermost wrapper is
            // returned so the caller adds that. Otherwise the run itself is returned.
            var inlineRes = GetinLineParent(run.Parent as Inline);

            return inlineRes ?? run;

        }
        /// <summary>
        /// PPT字体大小
        /// </summary>
        /// <param name="size">字体大小</param>
        /// <returns>按缩放比例换算后的字体大小</returns>
        private int GetFontSize(float size)
        {
            // The result is truncated, not rounded. For example, 18 points times 1.3333 is 23.99
            // and gives 23.
            return (int)(size * Scale);
        }


        /// <summary>
        /// 是否含有汉字
        /// </summary>
        /// <param name="value"></param>
        private bool HasChinese(string value)
        {
            foreach (char c in value)
            {
                // Any character above 255 counts, so non-Latin scripts other than Chinese also
                // pick the far-east font.
                if (c > 255)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 按空格分割字符串
        /// </summary>
        private List<string> SplitBySpace(string value)
        {
            List<string> res = new List<string>();
            // Splits the text into alternating runs of spaces and words. For example, "a  bc d"
            // gives "a", "  ", "bc", " ", "d". Empty input gives an empty list, so the caller then
            // adds no inline for that run.
            while (value.Length > 0)
            {
                int len = value.Length;
                value = value.TrimStart(' ');
                if (len > value.Length)
                {
                    res.Add(" ".PadLeft(len - value.Length));
                }
                else
                {
                    var index = value.IndexOf(' ');
                    if (index < 0)
                    {
                        res.Add(value);
                        break;
                    }
                    else
                    {
                        res.Add(value.Substring(0, index));
                        value = value.Remove(0, index);
                    }
                }
            }
            return res;
        }

        private Inline GetinLineParent(Inline inLineParent)
        {
            // Climbs while each parent is an Inline and returns the one with no parent. If the
            // chain reaches a parent that is not an Inline, such as a Paragraph, the cast gives
            // null and null is returned.
            if (inLineParent != null)
            {
                if (inLineParent.Parent == null)
                {
                    return inLineParent;
                }
                else
                {
                    return GetinLineParent(inLineParent.Parent as Inline);
                }
            }
            return inLineParent;
        }
        private static string SaveImage(object info)
        {
            // Expects info to be a MemoryStream holding an image, writes it as a PNG under a GUID
            // name in TempFolder, and returns that path.
            MemoryStream stream = info as MemoryStream;
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(info as MemoryStream);
            string name = string.Format("{0}.png", Guid.NewGuid());
            string savePicPath = Path.Combine(TempFolder, name);
            bmp.Save(savePicPath, System.Drawing.Imaging.ImageFormat.Png);
            stream.Close();
            return savePicPath;
        }

        private bool VerifyPowerPointFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                Quanevel.Common.Utility.Logger.Log.Error("PowerPoint文件不存在");
                return false;
            }
            else
            {
                // The extension test ignores case, so .PPTX is accepted. Only when both checks
                // pass is pptFilePath set.
                if (!filePath.EndsWith(".ppt", true, CultureInfo.CurrentCulture)
                    && !filePath.EndsWith(".pptx", true, CultureInfo.CurrentCulture))
                {
                    Quanevel.Common.Utility.Logger.Log.Error("此文件非PPT文件");
                    return false;
                }
            }
            pptFilePath = filePath;
            return true;
        }
        private string FormatRtf(string rtf)
        {
            // Strips anything before the first brace and after the last brace. For example,
            // "ab{x}cd" gives "{x}". Null or empty input throws ArgumentNullException.
            if (string.IsNullOrEmpty(rtf))
            {
                throw new ArgumentNullException();
            }
            if (!rtf.StartsWith("{"))
            {
                rtf = rtf.Substring(rtf.IndexOf('{'));
            }
            if (!rtf.EndsWith("}"))
            {
                rtf = rtf.Substring(0, rtf.LastIndexOf("}", StringComparison.Ordinal) + 1);
            }
            return rtf;
        }

        /// <summary>
        /// 检查是否是源地址类型
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private bool CheckLinkFormat(Shape shape)
        {
            try
            {
                // True only for a non-empty source path that is not under the Temporary Internet
                // Files Content.MSO folder and exists on disk. Shapes whose LinkFormat throws, for
                // example shapes that are not linked, give false.
                return !string.IsNullOrEmpty(shape.LinkFormat.SourceFullName)
                    && !shape.LinkFormat.SourceFullName.Contains("Temporary Internet Files\\Content.MSO")
                    && !string.IsNullOrEmpty(shape.LinkFormat.SourceFullName)
                    && File.Exists(shape.LinkFormat.SourceFullName);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 解压PPT文件
        /// </summary>
        /// <returns></returns>
        private bool UnZipAndInitPath()
        {
            // Runs the unpack only once per analyser. Later calls, including those during a retry
            // pass, return the first result.
            if (isDoneUnZip)
            {
                return isUnZip;
            }
            isDoneUnZip = true;
            //解压PPT文档  

            string path = TempFolder;
            // Unpacks the working copy into TempFolder. On success, isUnZip is set and the file's
            // base name is kept.
            if (!isUnZip && ZipFileHelper.IsUnpackPptSuccess(pptFilePath, path))
            {
                isUnZip = true;
                fileNameWithoutExtension = Path.GetFileNameWithoutExtension(pptFilePath);
            }
            return isUnZip;
        }
    }
}
