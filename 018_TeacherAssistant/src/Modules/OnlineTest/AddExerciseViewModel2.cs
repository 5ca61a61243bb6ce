/*
 * Backs the add-exercise window, whose editors run inside an embedded Chromium browser. Two
 * CefXHRAgent objects created in the constructor receive data pushed from the page. One carries a
 * serialized exercise that GetExerciseFromString parses into Exercise; the other carries
 * screen-capture, paste and insert-image requests selected by an op parameter. Every image request
 * follows one pipeline: get a local file, scale it with TrimImageSize, upload it on a worker
 * thread through GetImageUrl, then run JavaScript that hides the editor's mask and passes the
 * returned URL to a page callback. UploadImageNumber counts uploads in flight and drives CanSave
 * and the waiting overlay, and all script calls go through AddExerciseWindow.MainContent.
 */
using System;
using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Models.OnlineTest;
using Xilium.CefGlue.WPF;
using Quanevel.Common.Utility;
using TeacherAssistant.Controls;
using System.Threading;
using Quanevel.Common.Utility.Logger;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;
using System.Collections.Specialized;
using TeacherAssistant.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using TeacherAssistant.Controls.ShotScreen;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using System.Drawing.Imaging;
using System.Drawing;
using Xilium.CefGlue;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// The page-to-host entry points are the two agent callbacks wired in the constructor;
    /// everything else here is called from them, either on the window's dispatcher or on
    /// short-lived worker threads.
    /// </summary>
    public class AddExerciseViewModel2 : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// 与视频播放器交互的对象
        /// </summary>
        private CefXHRAgent _cefXhrAgent = null;

        /// <summary>
        /// 与截屏功能交互的对象
        /// </summary>
        private CefXHRAgent _cefXhr4ShotScreen = null;

        /// <summary>
        /// 用于保存从从描述文件中读取的配置信息
        /// </summary>
        private Exercise _exercise = null;

        /// <summary>
        /// 截图的CefBrowser发起的截图回调所调用的
        /// </summary>
        private string _callbackFuncName = null;

        /// <summary>
        /// 当前进行编辑的编辑器名称（指定是哪一个编辑器发生了截屏操作）
        /// </summary>
        private string _currentEditorName = null;

        /// <summary>
        /// 是否可以保存
        /// </summary>
        private bool _canSave = false;

        /// <summary>
        /// 上传图片的数量
        /// </summary>
        private int _uploadImageNumber = 0;

        /// <summary>
        /// 遮罩提示控件是否可见的标记
        /// </summary>
        private Visibility _tipsContainerVisible = Visibility.Hidden;

        /// <summary>
        /// 遮罩框内的提示文本
        /// </summary>
        private string _tipsText = "";

        /// <summary>
        /// 等待图片上传的字符串
        /// </summary>
        private string WAIT_IMAGE_UPLOADED = "请等待图片上传完成";

        /// <summary>
        /// Backing store for TipContent; each set raises a change notification.
        /// </summary>
        private string _tipContent;

        /// <summary>
        /// Backing store for IsTipShow, false until a binding or caller sets it.
        /// </summary>
        private bool _isTipShow = false;

        /// <summary>
        /// The window hosting the browser. All JavaScript calls and dispatcher hops in this class
        /// go through it, and the op handlers do nothing while it is null.
        /// </summary>
        private AddExercise2 _addExerciseWindow;
        /// <summary>
        /// Invoked by the Exercise setter after each assignment, including when parsing produced
        /// null.
        /// </summary>
        private Action _onExerciseChanged;

        #endregion

        #region Method
		//断言处理标志
		private bool isToContinue = false;

        /// <summary>
        /// 上传从剪贴板中QQ粘贴过来的图片
        /// </summary>
        /// <param name="localImagePath"></param>
        private void UploadImageFromPaste(string localImagePath, string edtId, string callback)
        {
            // The mask element id is the editor id plus "Mask", so editor id "edt1" gives
            // "edt1Mask". The same id is shown here and hidden later by the worker thread.
            var maskId = edtId + "Mask";

            #region 先修剪图片大小，再上传到服务器

            // Scaling runs on the calling thread before the mask is shown. If it fails,
            // TrimImageSize returns null, GetImageUrl on the worker then returns null, and the
            // page shows the error alert.
            localImagePath = TrimImageSize(localImagePath);
            AddExerciseWindow.MainContent.ExecuteJavaScript(string.Format("setMaskVisibile('{0}')", maskId), "", 0);


            #endregion

            // A dedicated thread keeps the blocking HTTP upload off the UI thread. While the
            // upload runs, the counter is above zero, so the overlay is visible and CanSave is
            // false.
            Thread th = new Thread(
                new ThreadStart(
                    () =>
                    {
                        try
                        {
                            UploadImageNumber++;
                            // Returns the server URL of the uploaded image, or null on any
                            // failure, including a null path.
                            string imgUrl = GetImageUrl(localImagePath);
                            string js = null;

                            // Here the counter drops before the script runs. When it reaches zero,
                            // CanSave becomes true and the overlay collapses.
                            UploadImageNumber--;
                            if (string.IsNullOrEmpty(imgUrl))
                            {
                                string msg = "上传图片时出现异常，请稍后重试";
                                // Hides the mask and raises a browser alert. The message is placed
                                // inside single quotes in the script, so it must contain no
                                // apostrophe.
                                js = string.Format("setMaskHide('{0}');alert('{1}')", maskId, msg);
                                AddExerciseWindow.MainContent.ExecuteJavaScript(js, "", 0);
                                Logger.Log.Error("上传图片时出现异常，GetImageUrl方法返回空");
                            }
                            else
                            {
                                // On success, the page function named by callback receives the
                                // editor id and the image URL, for example callback "insertImg"
                                // runs insertImg('edt1', '<url>').
                                js = string.Format("setMaskHide('{0}');{1}('{2}', '{3}')", maskId, callback, edtId, imgUrl);
                                AddExerciseWindow.MainContent.ExecuteJavaScript(js, "", 0);
                            }
                        }
                        catch (Exception exx)
                        {
                            // If an exception reaches here, no script has been sent, so the
                            // editor's mask stays visible.
                            Logger.Log.Error("CKEditor Ctrl+V粘贴剪切板中的图片时出现异常", exx);
                        }
                    }));
            th.Start();


        }

        /// <summary>
        /// 处理从剪切板获取Html段落数据并过滤插入编辑器中
        /// </summary>
        /// <param name="edtId"></param>
        private void ProcessPasteHtmlFromClipboard(string edtId)
        {
            #region 处理从剪切板获取html数据并进行过滤,在Word浏览器中粘贴时从剪切板中获取的html数据中并不包含<Word specific font descriptions>，因为这是直接粘贴，没有粘贴成特殊的格式

            //从粘贴板获取html
            string htmlText = Clipboard.GetText(TextDataFormat.Html);
            // Only clipboard HTML containing "Wirisformula" is filtered and inserted here. For any
            // other HTML, isToContinue is set and nothing is inserted.
            if (htmlText.Contains("Wirisformula"))
                isToContinue = false;
            else
            {
                //没有代码需要处理的话就直接调用ckeditor 的pasteHandler
                isToContinue = true;
                return;
            }
            // The markers are tried in four spacing variants. The last occurrence of the first
            // variant found is used, and the index is moved past the marker so the marker text is
            // excluded.
            string[] startFragmentVersions = new string[] { "<!--StartFragment-->", "<!--StartFragment -->", "<!-- StartFragment-->", "<!-- StartFragment -->" };
            int startFragmentIndex = -1;
            foreach (string item in startFragmentVersions)
            {
                //找到包含所需开始定位线标记的frag
                startFragmentIndex = htmlText.LastIndexOf(item);
                if (startFragmentIndex >= 0)
                {
                    //移动至最后一个标记
                    startFragmentIndex += item.Length;
                    break;
                }
            }
            // The end index stays at the start of the end marker, so the Substring below takes
            // exactly the text between the two markers.
            string[] endFragmentVersions = new string[] { "<!--EndFragment-->", "<!--EndFragment -->", "<!-- EndFragment-->", "<!-- EndFragment -->" };
            int endFragmentIndex = -1;
            foreach (string item in endFragmentVersions)
            {
                //找到包含所需结束定位线被escape的frag
                endFragmentIndex = htmlText.LastIndexOf(item);
                if (endFragmentIndex >= 0)
                {
                    //移动至第一个所需标记处
                    break;
                }
            }

            // Both markers must be present. With either index left at -1, Substring throws
            // ArgumentOutOfRangeException, and this method has no handler for it.
            string html = htmlText.Substring(startFragmentIndex, endFragmentIndex - startFragmentIndex);

            // The HTML is embedded in a single-quoted JavaScript string literal. A raw CRLF or
            // apostrophe would break that literal, so both are swapped for placeholder tokens.
            html = html.Replace("\r\n", "@COPY_LINE@");
            // Tabs become four spaces.
            html = html.Replace("\t", "    ");
            html = html.Replace("'", "@APOS@");
            //去除字体属性(字体样式7被解析为normal，需过滤，否则编辑区占位符会丢失。暂只处理这一种情况)
            html = html.Replace("font-weight: normal;", "");

            // Passes the filtered fragment to the page's insertHtml function for the editor named
            // by edtId.
            AddExerciseWindow.MainContent.ExecuteJavaScript("insertHtml('" + edtId + "', '" + html + "')", "", 0);
            #endregion
        }

        /// <summary>
        /// 从描述文件中获取Exercise
        /// </summary>
        /// <param name="ss">描述文件的实体</param>
        /// <returns></returns>
        private Exercise GetExerciseFromString(string ss)
        {
            // Returns null for empty input and whenever any step throws, so callers get either a
            // fully built Exercise or null.
            if (string.IsNullOrEmpty(ss)) return null;
            Exercise exercise = null;
            try
            {
                exercise = new Exercise();
                // The full key list goes with every lookup to CefBrowserHelper.GetParameter,
                // alongside the one key being read.
                List<string> paramLs = new List<string>()
                { 
                    "quesType", "quesLevel", "quesAnswer","quesTitle","quesAnalysis",
                    "quesChoices","analysisLength","titleLength","blankNum"
                };
                // quesType and quesLevel use int.Parse, so a non-numeric value aborts the whole
                // parse. The three length fields use TryParse and are simply skipped when they
                // don't parse.
                exercise.QuestionType = int.Parse(CefBrowserHelper.GetParameter(ss, "quesType", paramLs));
                exercise.Level = int.Parse(CefBrowserHelper.GetParameter(ss, "quesLevel", paramLs));
                // Titles and choice contents go through one chain: outer p tag removed,
                // backslashes turned to forward slashes, then float-left removed from the first
                // img tag. The analysis skips the float step.
                exercise.Title = RemovePMark(CefBrowserHelper.GetParameter(ss, "quesTitle", paramLs));
                exercise.Title = ReplaceBackSlantInText(exercise.Title);
                exercise.Title = RemoveFloatStyleInImage(exercise.Title);
                exercise.Analysis = RemovePMark(CefBrowserHelper.GetParameter(ss, "quesAnalysis", paramLs));
                exercise.Analysis = ReplaceBackSlantInText(exercise.Analysis);
                int lenInPure = -1;
                // lenInPure is reused for all three optional numbers. A failed TryParse leaves the
                // matching property untouched.
                if (int.TryParse(CefBrowserHelper.GetParameter(ss, "titleLength", paramLs), out lenInPure))
                {
                    exercise.TitleLengthInPureTxt = lenInPure;
                }
                if (int.TryParse(CefBrowserHelper.GetParameter(ss, "analysisLength", paramLs), out lenInPure))
                {
                    exercise.AnalysisLengthInPureTxt = lenInPure;
                }
                if (int.TryParse(CefBrowserHelper.GetParameter(ss, "blankNum", paramLs), out lenInPure))
                {
                    exercise.BlankNum = lenInPure;
                }

                string quesAnswer = CefBrowserHelper.GetParameter(ss, "quesAnswer", paramLs).Trim();

                // Only single and multiple choice read quesChoices. Their answers are letters that
                // index into the parsed options.
                if (exercise.QuestionType == (int)ExerciseType.SingleChoice || exercise.QuestionType == (int)ExerciseType.MultipleChoice)
                {
                    //单选、多选题
                    ObservableCollection<ChoiceItem> options = new ObservableCollection<ChoiceItem>();
                    // quesChoices is a run of entries, each being content, "@CHOICE", its
                    // plain-text length, then "@". For example "x@CHOICE1@yy@CHOICE2@" yields
                    // A="x" with length 1 and B="yy" with length 2.
                    string paraChoices = CefBrowserHelper.GetParameter(ss, "quesChoices", paramLs);
                    int iIndex = 0;
                    int startIndex = 0;
                    int indexWork = 0;
                    do
                    {
                        // The loop ends when the text is used up or no further @CHOICE marker
                        // follows. Any text after the last marker is ignored.
                        if (startIndex >= paraChoices.Length) break;
                        iIndex = paraChoices.IndexOf("@CHOICE", startIndex);
                        if (iIndex < 0) break;
                        string content = paraChoices.Substring(startIndex, iIndex - startIndex);
                        content = RemovePMark(content);
                        content = ReplaceBackSlantInText(content);
                        content = RemoveFloatStyleInImage(content);
                        // Letters are assigned in order from code 65 ('A'), so the third choice
                        // gets "C".
                        ChoiceItem ci = new ChoiceItem(((char)(65 + indexWork++)) + "", content, false);
                        int iNextToCount = iIndex + ("@CHOICE").Length;
                        int iNextEnd = paraChoices.IndexOf("@", iNextToCount);
                        // The length runs from just after "@CHOICE" up to the next "@". If no "@"
                        // follows, iNextEnd is -1, Substring throws, and the exercise becomes
                        // null.
                        string ss_contentLength = paraChoices.Substring(iNextToCount, iNextEnd - iNextToCount);
                        startIndex = iNextEnd + 1;
                        // A non-numeric length throws, and the whole exercise becomes null.
                        ci.ContentLengthInPureTxt = int.Parse(ss_contentLength);
                        options.Add(ci);
                    } while (iIndex >= 0);

                    exercise.Options = options;

                    List<int> answerIndexes = new List<int>();
                    // Each answer letter maps back to an option index, so "AC" marks options 0 and
                    // 2 as right. A letter beyond the parsed options throws, and the exercise
                    // becomes null.
                    for (int i = 0; i < quesAnswer.Length; i++)
                    {
                        int answer = quesAnswer[i]- 65;
                        answerIndexes.Add(answer);
                        exercise.Options[answer].IsRight = true;
                    }
                }
                else if (exercise.QuestionType == (int)ExerciseType.Decision)
                {
                    //判断题
                    int answer = int.Parse(quesAnswer);
                    // A judgement answer of 0 marks option A (correct) as right. Any other integer
                    // marks B (wrong).
                    ObservableCollection<ChoiceItem> nc = new ObservableCollection<ChoiceItem>();
                    nc.Add(new ChoiceItem("A", "正确", answer == 0));
                    nc.Add(new ChoiceItem("B", "错误", !(answer == 0)));
                    exercise.Options = nc;
                }
                else if (exercise.QuestionType == (int)ExerciseType.FillBlank)
                {
                    // Fill-in-the-blank keeps the trimmed answer string as is. Any other question
                    // type gets neither options nor an answer.
                    exercise.Answer = quesAnswer;
                    //填空题
                }
            }
            catch (Exception ex)
            {
                exercise = null;
                Logger.Log.Error(ex);
            }
            return exercise;
        }

        /// <summary>
        /// 移除编辑器中floatStyle="left"属性
        /// </summary>
        /// <returns></returns>
        public string RemoveFloatStyleInImage(string htmlText)
        {
            // Null or whitespace-only input returns null rather than an empty string. Non-empty
            // input comes back trimmed.
            if (string.IsNullOrEmpty(htmlText)) return null;
            htmlText = htmlText.Trim();
            if (string.IsNullOrEmpty(htmlText)) return null;

            int iStart = 0;
            iStart = htmlText.IndexOf("<img");

            // Only the first img tag is examined, and text without one is returned trimmed but
            // otherwise unchanged.
            if (iStart < 0) return htmlText;

            // The slice stops just before the closing '>'. Removing the variants turns
            // style="float: left;width:50px" into style=";width:50px".
            int iEnd = htmlText.IndexOf(">", iStart);
            string o_html = htmlText.Substring(iStart, iEnd - iStart);

            string n_html = o_html.Replace("float:left", "");
            n_html = n_html.Replace("float: left", "");
            n_html = n_html.Replace("float :left", "");
            n_html = n_html.Replace("float : left", "");

            if (n_html.Equals(o_html)) return htmlText;

            // Replace rewrites every identical copy of that first tag's text, not only the first
            // one.
            return htmlText.Replace(o_html, n_html);
        }

         
        /// <summary>
        /// 将文本中的反斜杠全部替换成左斜杠
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public string ReplaceBackSlantInText(string txt)
        {
            // Like RemoveFloatStyleInImage, blank input gives null and the result is trimmed.
            // Every backslash becomes '/', so a\b becomes a/b.
            if (string.IsNullOrEmpty(txt)) return null;
            txt = txt.Trim();
            if (string.IsNullOrEmpty(txt)) return null;

            return txt.Replace('\\','/');
        }

        /// <summary>
        /// 删除字符串中最外层的p标签
        /// </summary>
        /// <param name="ss"></param>
        /// <returns></returns>
        private string RemovePMark(string ss)
        {
            // Null passes straight through. "<p>hi</p>" gives "hi", because the text between the
            // first "<p>" and the last "</p>" is returned.
            if (ss == null) return ss;
            int iPIndex = ss.IndexOf("<p>");
            int iPEnd = ss.LastIndexOf("</p>");
            if (iPIndex >= 0 && iPEnd > iPIndex + 3)
            {
                return ss.Substring(iPIndex + 3, iPEnd - iPIndex - 3);
            }
            // An opening tag with attributes, such as <p style="x">hi</p>, is handled by skipping
            // to its first '>' and cutting at the last "</p>", giving "hi". "<p></p>" also lands
            // here and gives "".
            iPIndex = ss.IndexOf("<p");
            if (iPIndex >= 0)
            {
                int iPClose = ss.IndexOf('>', iPIndex);
                return ss.Substring(iPClose + 1, iPEnd - iPClose - 1);
            }
            // Text with no p tag is returned unchanged.
            return ss;
        }

        /// <summary>
        /// 执行截屏方法成功后执行的逻辑
        /// </summary>
        /// <param name="sm"></param>
        private void OnShoted(ScreenShotModel sm)
        {
            // Raised by ScreenShotWindow. The target editor and page callback come from fields set
            // just before the dialog opened, and each new capture request overwrites them.
            var maskId = _currentEditorName + "Mask";
            // The temporary name is a 14-digit timestamp whose hour uses the 12-hour "hh" field.
            string imgPath = Path.Combine(Path.GetTempPath(), DateTime.Now.ToString("yyyyMMddhhmmss") + ".png");
            try
            {
                GetImageFromClipboard();
                if (sm != null)
                {
                    // A null model or zero-sized selection saves nothing, yet the upload below
                    // still runs. With no file, TrimImageSize returns null and the page gets the
                    // error alert.
                    if (sm.ShotWidth > 0 && sm.ShotHeight > 0)
                    {
                        int left = (int)sm.ShotLeft;
                        int top = (int)sm.ShotTop;
                        int widht = (int)sm.ShotWidth;
                        int height = (int)sm.ShotHeight;
                        // Coordinates are truncated to whole pixels before that screen region is
                        // captured.
                        using (System.Drawing.Bitmap bitmap = ImageTool.GetInstanse().ShotScreen(widht, height, left, top))
                        {
                            bitmap.Save(imgPath, System.Drawing.Imaging.ImageFormat.Png);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("新建或编辑习题中的截图异常。");
                Logger.Log.Error(ex);
            }
            // The mask is shown even when the capture failed; the worker's script is what hides it
            // again.
            AddExerciseWindow.MainContent.ExecuteJavaScript(string.Format("setMaskVisibile('{0}')", maskId), "", 0);

            Thread th = new Thread(
                new ThreadStart(
                    () =>
                    {
                        try
                        {
                            UploadImageNumber++;
                            // Backslashes become forward slashes before scaling. The scaled copy
                            // is a separate temp file named by a Guid.
                            imgPath = imgPath.Replace('\\', '/');
                            imgPath = TrimImageSize(imgPath);
                            string imgUrl = GetImageUrl(imgPath);
                            string js = null;

                            if (string.IsNullOrEmpty(imgUrl))
                            {
                                string msg = "上传图片时出现异常，请稍后重试";
                                js = string.Format("setMaskHide('{0}');alert('{1}')", maskId, msg);
                            }
                            else
                            {
                                // Uses the editor id and callback stored when the capture was
                                // requested.
                                js = string.Format("setMaskHide('{0}');{1}('{2}', '{3}')", maskId, _callbackFuncName, _currentEditorName, imgUrl);
                            }
                            AddExerciseWindow.MainContent.ExecuteJavaScript(js, "", 0);
                            // Here the counter drops only after the script is sent, so the overlay
                            // stays up until the page has been called.
                            UploadImageNumber--;
                        }
                        catch (Exception exx)
                        {
                            Logger.Log.Error("CKEditor 屏幕截图时发生异常", exx);
                        }
                    }));
            th.Start();
        }

        /// <summary>
        /// Uploads the file as multipart field "upload" to the configured CKEditor upload address
        /// with resultType=1. The JSON reply's data value becomes the URL only when its result is
        /// "000000"; any other code, a bad reply or a transport exception gives null.
        /// </summary>
        private string GetImageUrl(string imgPath)
        {
            if (string.IsNullOrEmpty(imgPath)) return null;
            string result = null;
            try
            {
                var paramNc = new NameValueCollection();
                paramNc.Add("name", "upload");
                string urlStr = string.Concat(AppConfig.CKEditorUploadImage, "?resultType=1");
                result = HttpHelper.HttpUploadFile(urlStr, imgPath, "upload", "multipart/form-data", paramNc);

               // A reply that is not a JSON object, or has no "result" key, throws here and ends
               // up as null in the catch.
               JObject resultObj = (JObject)JsonConvert.DeserializeObject(result);
               result = resultObj["result"].ToString();
               if (result != null && result == "000000")
               {
                   result = resultObj["data"].ToString();
               }
               else
               {
                   result = null;
               }
            }
            catch (Exception ex)
            {
                result = null;
                Logger.Log.Error("上传图片到服务器时出现异常。");
                Logger.Log.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// Returns a local image path or null. A file drop list takes priority, and one containing
        /// no image files returns null without checking for bitmap data.
        /// </summary>
        private string GetImageFromClipboard()
        {
            string result = null;
            if (Clipboard.ContainsFileDropList())
            {
                //ClipBoard的选择方法中，有系统在QQ中复制的图片是FileDropList
                StringCollection sc = Clipboard.GetFileDropList();
                List<string> imgExtensionLs = new List<string>() { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };
                //查找扩展名在图片扩展名列表中的文件
                foreach (string str in sc)
                {
                    // The extension comparison is case-insensitive because of ToLower, so
                    // "PIC.JPG" matches ".jpg".
                    string extension = Path.GetExtension(str).ToLower();
                    if (imgExtensionLs.IndexOf(extension) >= 0)
                    {
                        // The first matching file wins, and the original file is used in place
                        // rather than copied.
                        result = str;
                        break;
                    }
                }
            }
            else if (Clipboard.ContainsImage())
            {
                //微信客户端复制
                try
                {
                    // Bitmap data is written to a timestamped png in the temp folder. If saving
                    // throws, the catch logs the error and returns null.
                    string fileName =  "MyClipImage_"+DateTime.Now.ToString("yyyyMMddhhmmss") + ".png";
                    result = Path.Combine(Path.GetTempPath(),fileName);
                    BitmapSource bs = Clipboard.GetImage();
                    if (bs != null)
                    {
                        Bitmap image = WpfBitmapSourceToBitmap(bs);
                        image.Save(result);
                        image.Dispose();
                    }
                    else
                    {
                        result = null;
                    }
                }
                catch (Exception ex)
                {
                    result = null;
                    Logger.Log.Error("粘贴图片时出现异常，系统剪切板中没有找到图片数据源");
                    Logger.Log.Error(ex);
                }
            }
            return result;
        }

        /// <summary>
        /// 将WpfBitmapSource的图像转换成Bitmap对象
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private Bitmap WpfBitmapSourceToBitmap(BitmapSource s)
        {
            // Creates a 32bpp bitmap of the same pixel size and copies the WPF pixels straight
            // into its locked buffer.
            Bitmap bitmap = new Bitmap(s.PixelWidth, s.PixelHeight, PixelFormat.Format32bppRgb);
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            // Int32Rect.Empty copies the whole source, and the buffer size passed is height times
            // stride.
            s.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        /// <summary>
        /// 验证图片尺寸是否符合需求
        /// </summary>
        /// <param name="imgPath"></param>
        /// <returns></returns>
        private bool ValidateImageSize(string imgPath)
        {
            // Accepts an image only when both sides are positive and at most 700 wide by 2040
            // high, measured in BitmapImage's device-independent units. Load errors return false.
            bool isOk = false;
            double maxWith = 700;
            double maxHeight = 2040;
            try
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new Uri(imgPath, UriKind.Absolute);
                bitmap.EndInit();
                if (bitmap.Height <= maxHeight && bitmap.Height > 0 && bitmap.Width <= maxWith && bitmap.Width > 0)
                    isOk = true;
            }
            catch (Exception ex)
            {
                isOk = false;
                Logger.Log.Error("CKEditor验证图片尺寸时发生了异常.");
                Logger.Log.Error(ex);
            }
            return isOk;
        }

        /// <summary>
        /// 修剪图片的大小
        /// </summary>
        /// <param name="imgPath"></param>
        /// <returns></returns>
        private string TrimImageSize(string imgPath)
        {
            string result = null;
            try
            {

                // Loads the source, computes a target size, redraws it onto a transparent canvas
                // with bicubic interpolation, and saves it as PNG. Any failure returns null.
                System.Drawing.Image image = System.Drawing.Image.FromFile(imgPath);
                //获取原始尺寸
                int srcWidth = image.Width;
                int srcHeight = image.Height;
                int newWidth = 0, newHeight = 0;

                GetRightImageSize(srcWidth, srcHeight, out  newWidth, out  newHeight);
                // A side can be zero when integer division rounds a very thin image down. For
                // example, 5000x1 becomes 700x0, and TrimImageSize then returns null.
                if (newWidth <= 0 || newHeight <= 0)
                {
                    Logger.Log.Error("自动调整图片尺寸时出现异常，调整后的图片尺寸小于0");
                    result = null;
                }
                else
                {
                    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(newWidth, newHeight);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
                    g.Clear(System.Drawing.Color.Transparent);
                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(image, new System.Drawing.Rectangle(0, 0, newWidth, newHeight),
                       0, 0, srcWidth, srcHeight,
                       System.Drawing.GraphicsUnit.Pixel);
                    g.Dispose();

                    // The new name keeps the source extension, but the content is always PNG, and
                    // each call writes a fresh Guid-named file.
                    result = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + Path.GetExtension(imgPath));
                    bmp.Save(result, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("调整图片尺寸时发生异常" + imgPath);
                result = null;
                Logger.Log.Error(ex);
            }
            return result;
        }

        /// <summary>
        /// 根据条件计算新尺寸
        /// </summary>
        /// <param name="iw"></param>
        /// <param name="ih"></param>
        /// <param name="newPicWidth"></param>
        /// <param name="newPicHeight"></param>
        private void GetRightImageSize(int iw, int ih, out int newPicWidth, out int newPicHeight)
        {
            // Fits the image inside 700x394 while keeping its aspect ratio. Both outputs start at
            // 0.
            int maxHeight = 394;   //上传图片的最大长度
            int maxWidth = 700;     //上传图片的最大宽度
            newPicWidth = 0;
            newPicHeight = 0;
            // Images already within both limits keep their size, so 640x300 stays 640x300.
            if (ih <= maxHeight && iw <= maxWidth)
            {
                newPicHeight = ih;
                newPicWidth = iw;
            }
            else if (iw > maxWidth && ih > maxHeight)
            {
                // When both sides are too big, the height/width ratio is compared with 0.5625. A
                // wider image is fitted to width 700, a taller one to height 394: 1400x700 gives
                // 700x350, 800x800 gives 394x394, and exactly 1600x900 gives 700x394.
                double phSecondSame = (double)ih / iw;
                double true_phSecondSame = 0.5625;
                if (phSecondSame == true_phSecondSame)
                {
                    newPicHeight = 394;
                    newPicWidth = 700;
                }
                else if (phSecondSame < true_phSecondSame)
                {
                    newPicWidth = 700;
                    newPicHeight = 700 * ih / iw;
                }
                else
                {
                    newPicHeight = 394;
                    newPicWidth = 394 * iw / ih;
                }
            }
            else if (iw > maxWidth)
            {
                newPicHeight = 700 * ih / iw;
                newPicWidth = 700;
            }
            else
            {
                newPicHeight = 394;
                newPicWidth = 394 * iw / ih;
            }

        }

        /// <summary>
        /// 设置遮罩控件是否可见
        /// </summary>
        /// <param name="isShow"></param>
        private void SetTipsVisibility(bool isSetToVisible)
        {
            // Showing the overlay also resets its text to the upload-wait message. Hiding sets
            // Collapsed, whereas the field starts as Hidden.
            if (isSetToVisible)
            {
                TipsText = WAIT_IMAGE_UPLOADED;
                TipsContainerVisible = Visibility.Visible;
            }
            else
            {
                TipsContainerVisible = Visibility.Collapsed;
            }
        }

        #endregion

        #region ViewModel

        /// <summary>
        /// 保存按钮是否可用
        /// </summary>
        public bool CanSave
        {
            get
            {
                return _canSave;
            }
            set
            {
                _canSave = value;
                // Raises PropertyChanged through an expression on every assignment, even when the
                // value is unchanged. The other bindable properties here follow the same pattern.
                Quanevel.Common.Business.ViewModel.NotifyBaseExtend.RaisePropertyChanged<AddExerciseViewModel2, bool>(this, (System.Linq.Expressions.Expression<Func<AddExerciseViewModel2, bool>>)(r => r.CanSave));
            }
        }


        /// <summary>
        /// 题干编辑器的内容
        /// </summary>
        public string TipContent
        {
            get
            {
                return _tipContent;
            }
            set
            {
                _tipContent = value;
                 Quanevel.Common.Business.ViewModel.NotifyBaseExtend.RaisePropertyChanged<AddExerciseViewModel2, string>(this, (System.Linq.Expressions.Expression<Func<AddExerciseViewModel2, string>>)(r => r.TipContent));
            }
        }

        public bool IsTipShow
        {
            get
            {
                return _isTipShow;
            }
            set
            {
                _isTipShow = value;
                Quanevel.Common.Business.ViewModel.NotifyBaseExtend.RaisePropertyChanged<AddExerciseViewModel2, bool>(this, (System.Linq.Expressions.Expression<Func<AddExerciseViewModel2, bool>>)(r => r.IsTipShow));
            }
        }
        /// <summary>
        /// 上传图片的数量
        /// </summary>
        private int UploadImageNumber
        {
            get
            {
                return _uploadImageNumber;
            }
            set
            {
                _uploadImageNumber = value;
                // Zero means no upload is pending, so saving is enabled and the overlay collapses.
                // Any other count, including a negative one, shows the wait message and disables
                // saving.
                if (value == 0)
                {
                    CanSave = true;
                    TipsContainerVisible = Visibility.Collapsed;
                }
                else
                {
                    // Text and visibility are reassigned only when they differ, which avoids
                    // repeated notifications while several uploads overlap.
                    if(!TipsText.Equals(WAIT_IMAGE_UPLOADED))
                    {
                        TipsText = WAIT_IMAGE_UPLOADED;
                    }

                    if (TipsContainerVisible != Visibility.Visible)
                    {
                        //等待图片上传
                        TipsContainerVisible = Visibility.Visible;
                    }
                    CanSave = false;
                }
            }
        }


        /// <summary>
        ///  遮罩框的显示性
        /// </summary>
        public Visibility TipsContainerVisible
        {
            get
            {
                return _tipsContainerVisible;
            }
            set
            {
                _tipsContainerVisible = value;
                 Quanevel.Common.Business.ViewModel.NotifyBaseExtend.RaisePropertyChanged<AddExerciseViewModel2, Visibility>(this, (System.Linq.Expressions.Expression<Func<AddExerciseViewModel2, Visibility>>)(r => r.TipsContainerVisible));
            }
        }

        /// <summary>
        /// 遮罩框内的提示文本
        /// </summary>
        public string TipsText
        {
            get
            {
                return _tipsText;
            }
            set
            {
                _tipsText = value;
                 Quanevel.Common.Business.ViewModel.NotifyBaseExtend.RaisePropertyChanged<AddExerciseViewModel2, string>(this, (System.Linq.Expressions.Expression<Func<AddExerciseViewModel2, string>>)(r => r.TipsText));
            }
        }
        public AddExercise2 AddExerciseWindow
        {
            get => _addExerciseWindow;
            set => _addExerciseWindow = value;
        }

        public Exercise Exercise
        {
            get { return _exercise; }
            set
            {
                _exercise = value;
                // Runs the callback after each assignment, including a null left by a failed
                // parse.
                if (OnExerciseChanged != null) OnExerciseChanged();
            }
        }

        public Action OnExerciseChanged
        {
            get => _onExerciseChanged;
            set => _onExerciseChanged = value;
        }
        #endregion

        #region 构造函数

        public AddExerciseViewModel2()
        {
            // Setting the count to 0 turns CanSave on, so the next line turns it off again. Saving
            // stays disabled until an upload finishes or other code sets CanSave.
            UploadImageNumber = 0;
            CanSave = false;

            // Agent "1003" carries the exercise description. Each data change re-parses it and
            // replaces Exercise.
            _cefXhrAgent = new CefXHRAgent("1003");
            _cefXhrAgent.OnDataChanged = () =>
            {
                Exercise = GetExerciseFromString(_cefXhrAgent.Data);
            };

            #region 初始化CefXHRAgent

            // Agent "2001" carries editor image requests. Parameters op, callback and edtId must
            // all be present, or the request is logged and dropped.
            _cefXhr4ShotScreen = new CefXHRAgent("2001");
            _cefXhr4ShotScreen.OnDataChanged = () =>
            {
                string op = CefBrowserHelper.GetParameter(_cefXhr4ShotScreen.Data, "op");
                string callback = CefBrowserHelper.GetParameter(_cefXhr4ShotScreen.Data, "callback");
                string edtId = CefBrowserHelper.GetParameter(_cefXhr4ShotScreen.Data, "edtId");
                if (string.IsNullOrEmpty(op) || string.IsNullOrEmpty(callback) || string.IsNullOrEmpty(edtId))
                {
                    Logger.Log.Error("索引为2001的CefBrowser交互操作未指明所需的参数(op,callback和edtId)");
                    return;
                }
                if (op == "1")
                {

                    /*注：
                    * 1.截屏时会截取所有的所有内容，包含本程序
                    * 2.windows会自动等之前的窗口点击按钮后失去焦点后才能点击带有红点的截图按钮
                    * 3.CefBrowser中的文本不能被获取
                    */
                    if (AddExerciseWindow != null)
                    {
                        // Work is moved onto the window's dispatcher because it opens WPF dialogs
                        // and reads the clipboard.
                        AddExerciseWindow.Dispatcher.BeginInvoke(
                            new Action(
                                    delegate
                                    {

                                       Xilium.CefGlue.CefMouseEvent mouseEvent = new Xilium.CefGlue.CefMouseEvent(); 
                                        mouseEvent.X = 0 ;
                                        mouseEvent.Y = 0 ;
                                        // The same mouse move to (0,0) is sent to the browser host
                                        // before the file dialog in op 3.
                                        this.AddExerciseWindow.MainContent.Browser.GetHost().SendMouseMoveEvent(mouseEvent ,false);

                                        ScreenShotWindow win = new ScreenShotWindow();
                                        // The editor id and callback are stored for OnShoted,
                                        // which reads them after the capture.
                                        _currentEditorName = edtId;
                                        _callbackFuncName = callback;
                                        // A new ScreenShotWindow and handler subscription are
                                        // created for every capture request.
                                        win.Shoted += OnShoted;
                                        // The main window is minimized while the modal capture
                                        // dialog is open, and its earlier state is restored after
                                        // ShowDialog returns.
                                        WindowState oldState = App.Current.MainWindow.WindowState;
                                       App.Current.MainWindow.WindowState = WindowState.Minimized;
                                        win.ShowDialog();
                                        App.Current.MainWindow.WindowState = oldState;
                                    }));
                    }
                }

                else if (op == "2")//粘贴
                {
                    if (AddExerciseWindow != null)
                    {
                        AddExerciseWindow.Dispatcher.BeginInvoke(
                           new Action(
                               delegate
                               {
                                   // A clipboard image takes priority. With no image path, only
                                   // HTML-format text is processed, and plain text alone does
                                   // nothing here.
                                   string localImagePath = GetImageFromClipboard();

                                   //如果，本地没有相应图片的直接路径，或者系统剪切板中没有图片信息，则从系统剪切板中获取数据保存成HTML粘贴到编辑框中
                                   if (string.IsNullOrEmpty(localImagePath))
                                   {
                                       if (System.Windows.Clipboard.ContainsText(System.Windows.TextDataFormat.Html))
                                       {
                                           ProcessPasteHtmlFromClipboard(edtId);
                                       }
                                   }
                                   else
                                   {
                                       UploadImageFromPaste(localImagePath, edtId, callback);
                                   }
                               }));
                    }
                }
                else if (op == "3")//插入图片
                {
                    if (AddExerciseWindow != null)
                    {
                        AddExerciseWindow.Dispatcher.BeginInvoke(
                           new Action(
                               delegate
                               {
                                   Xilium.CefGlue.CefMouseEvent mouseEvent = new Xilium.CefGlue.CefMouseEvent();
                                   mouseEvent.X = 0;
                                   mouseEvent.Y = 0;
                                   this.AddExerciseWindow.MainContent.Browser.GetHost().SendMouseMoveEvent(mouseEvent, false);

                                   var dialog = new Microsoft.Win32.OpenFileDialog();
                                   dialog.Filter = "图片文件|*.png;*.jpg;*.bmp;*.gif";
                                   dialog.Multiselect = false;
                                   // ShowDialog returns a nullable bool, so only an explicit true
                                   // (file chosen) continues.
                                   var result = dialog.ShowDialog();
                                   if (result == true)
                                   {

                                       // The chosen file goes through the same scale-and-upload
                                       // path as a pasted image, using this request's editor id
                                       // and callback.
                                       UploadImageFromPaste(dialog.FileName, edtId, callback);
                                   }
                               }));
                    }
                }
                else
                {
                    Logger.Log.Error("索引为2001的CefBrowser交互操作源的op参数未定义[op=" + op + "]");
                }
            };
            #endregion
        }

        #endregion
    }
}
