/*
 * Sends requests for the NetModel classes and turns each reply into a filled model of type T. A
 * fresh T supplies its NameSpace, GetUrl joins that to the configured address, and GetData
 * serializes the parameter object. HttpHelper or HttpHelperEx sends the request, and the reply
 * text goes into T.Init. Failures are logged with a stage tag for network, parse or callback, and
 * results reach callers either as a return value or through a callback run on the WPF application
 * dispatcher. The mask overloads add a loading overlay through DelayShow.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using Quanevel.Common.Network;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// Only static members are used, and the private constructor blocks instances. T needs a
    /// parameterless constructor because every call creates a new T to learn its NameSpace and
    /// receive the parsed reply.
    /// </summary>
    public class ModelFactory<T> where T : ModelBase, new()
    {
        private ModelFactory()
        {

        }

        /// <summary>
        /// Trims the path and strips leading slashes, so " /netbk/helpCenter" becomes
        /// "netbk/helpCenter" after IPConfig.ProtocolIPEndPoint, or after IPConfig.ProtocolIP when
        /// IsNeedPort is false. A blank path yields the base plus a single slash.
        /// </summary>
        static string GetUrl(string str, bool IsNeedPort = true)
        {
            str = string.IsNullOrWhiteSpace(str) ? string.Empty : str.Trim().TrimStart('/');
            if (IsNeedPort)
            {
                return string.Format("{0}/{1}", IPConfig.ProtocolIPEndPoint, str);
            }
            else
            {
                return string.Format("{0}/{1}", IPConfig.ProtocolIP, str);
            }
        }

        /// <summary>
        /// Null becomes an empty string, so a null property is still sent as "name=".
        /// </summary>
        static string GetString(object o)
        {
            if (!Equals(o, null))
            {
                return o.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// If the first public instance property is named JSON, only its value is appended,
        /// unencoded, as the payload. Otherwise each property becomes name=value, UTF-8 URL-encoded
        /// and joined with '&amp;'. For new { a = 1, b = "x y" } this gives a=1&amp;b=x+y. With
        /// isAll the global fields come first, so the '&amp;' test on the builder length also
        /// prefixes the first pair.
        /// </summary>
        static string GetData(object data, bool isAll = false)
        {
            var sbuilder = new StringBuilder();
            Encoding encoding = Encoding.GetEncoding("UTF-8");
            if (isAll)
            {
                AppendGlobalFields(sbuilder, encoding);
            }
            if (data != null)
            {
                var type = data.GetType();
                var ps = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                if (ps.Length > 0)
                {
                    if (ps[0].Name == "JSON")
                    {
                        sbuilder.AppendFormat("{0}", GetString(ps[0].GetValue(data, null)));
                    }
                    else
                    {
                        foreach (var p in ps)
                        {
                            sbuilder.AppendFormat("{2}{0}={1}", p.Name, HttpUtility.UrlEncode(GetString(p.GetValue(data, null)), encoding), sbuilder.Length > 0 ? "&" : "");
                        }
                    }
                }
            }
            return sbuilder.ToString();
        }

        /// <summary>
        /// The global user, version, subject and section fields. Kept in a method of its own, so a
        /// request without them never loads the editor's window types.
        /// </summary>
        static void AppendGlobalFields(StringBuilder sbuilder, Encoding encoding)
        {
            var shower = System.Windows.Application.Current;
            sbuilder.AppendFormat("personid={0}", HttpUtility.UrlEncode(GetString(CoursewareEditorApp.ShowUser.UserID), encoding));
            sbuilder.AppendFormat("&versioncode={0}", HttpUtility.UrlEncode(CoursewareEditorApp.Version, encoding));
            sbuilder.AppendFormat("&subjectid={0}", HttpUtility.UrlEncode(CoursewareEditorApp.SubjectID, encoding));
            sbuilder.AppendFormat("&studysection={0}", HttpUtility.UrlEncode(CoursewareEditorApp.Section, encoding));
        }

        /// <summary>
        /// Tags the failure by stage: 0 network call, 1 parsing the reply, 2 the caller's callback.
        /// Only stage 0 also runs IsNetWorking.ChectNetConnect. The original exception is kept as
        /// the inner exception, and the message names the model's NameSpace.
        /// </summary>
        static void SaveLog(Exception ex, T model, int type = 0)
        {
            var szType = "访问网络出现异常";
            switch (type)
            {
                case 1:
                    szType = "解析返回内容出现异常";
                    break;
                case 2:
                    szType = "回调出现异常";
                    break;
                default:
                    IsNetWorking.ChectNetConnect();
                    break;
            }
            Log.Error(new Exception(string.Format("类型：{0} ===== 调用名称：{1} ===== 详情：{2}", szType, model.NameSpace, ex.Message), ex));
        }

        /// <summary>
        /// True only when the inner exception is a SocketException and
        /// CoursewareEditorApp.IsLoginWithoutNet is set. It runs the connectivity check on every
        /// call.
        /// </summary>
        static bool IsNetOut(Exception ex)
        {
            IsNetWorking.ChectNetConnect();
            return (ex.InnerException is SocketException) && CoursewareEditorApp.IsLoginWithoutNet;
        }

        /// <summary>
        /// Logs any exception from func under the given stage and returns it instead of rethrowing.
        /// It returns null when func succeeds or is null, so callers can pass the result on as the
        /// error.
        /// </summary>
        static Exception TrySaveLogFunc(Action func, int type, T model)
        {
            if (func != null)
            {
                try
                {
                    func();
                }
                catch (Exception ex)
                {
                    SaveLog(ex, model, type);
                    return ex;
                }
            }
            return null;
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous: the calling thread waits until func has run on the UI
        /// thread.
        /// </summary>
        static void DispatcherInvoke(Action func, DispatcherPriority dp = DispatcherPriority.Normal)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(func, dp);
        }

        /// <summary>
        /// Runs func on the UI thread at Send priority. An exception thrown by func is logged as
        /// stage 2 and goes no further, and a null func dispatches nothing.
        /// </summary>
        static void CallBackInvoke(Action<T, Exception> func, T obj, Exception ex)
        {
            if (func != null)
            {
                DispatcherInvoke(() =>
                {
                    TrySaveLogFunc(
                        () =>
                        {
                            func(obj, ex);
                        }, 2, obj);
                }, DispatcherPriority.Send);
            }
        }

        /// <summary>
        /// 同步获取网络数据对象
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="isAll">是否附加全局参数</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="method">默认是POST</param>
        /// <returns></returns>
        public static T GetModel(object para = null, bool isAll = false, int timeout = 0, string method = "post")
        {
            var model = new T();
            // Stays 0 until a reply string arrives and becomes 1 before Init, so SaveLog can tell
            // network failures from parse failures.
            int type = 0;
            try
            {
                string result;
                if (string.Equals("post", method, StringComparison.CurrentCultureIgnoreCase))
                {
                    result = HttpHelper.HttpPost(GetUrl(model.NameSpace), GetData(para, isAll), timeout, "application/json;charset=utf-8");
                }
                else
                {
                    result = HttpHelper.HttpGet(GetUrl(model.NameSpace), GetData(para, isAll), timeout);
                }
                type = 1;
                model.Init(result);
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so direct callers must handle it; GetModelx
                // turns it into a callback argument.
                SaveLog(ex, model, type);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// 异步获取网络数据对象
        /// </summary>
        /// <param name="method">默认是POST</param>
        /// <param name="IsNeedPort">是否要端口</param>
        public static void GetModelAsy(object para, Action<T, Exception> func, bool isAll = false, int timeout = 0, string method = "post", bool IsNeedPort = true)
        {
            // Stores the request parameters on the model that func later receives.
            var model = new T();
            model.Data = para;
            // Completion callback for HttpHelperEx. A transport error is logged as stage 0 and
            // passed on. Otherwise Init parses the reply, and a parse exception, logged as stage
            // 1, becomes the error. Either way func gets the model, possibly only partly filled.
            Action<string, Exception> callback = (str, ex) =>
            {
                if (ex == null)
                {
                    ex = TrySaveLogFunc(() =>
                    {
                        model.Init(str);
                    }, 1, model);
                }
                else
                {
                    SaveLog(ex, model);
                }
                CallBackInvoke(func, model, ex);
            };
            if (string.Equals("post", method, StringComparison.CurrentCultureIgnoreCase))
            {
                // The background path attaches the global fields when isAll is set, as the
                // synchronous path does.
                HttpHelperEx.HttpForAsy(GetUrl(model.NameSpace, IsNeedPort), GetData(para, isAll), callback, timeout, "post");
            }
            else
            {
                HttpHelperEx.HttpForAsy(GetUrl(model.NameSpace, IsNeedPort), GetData(para, isAll), callback, timeout, "get");
            }
        }

        /// <summary>
        /// 异步获取网络数据对象-经典资源库
        /// </summary>
        /// <param name="method">默认是POST</param>
        /// <param name="IsNeedPort">是否要端口</param>
        public static void GetModelAsyForClassicResources(string uri, object para, Action<T, Exception> func, bool isAll = false, int timeout = 0, string method = "post", bool IsNeedPort = true)
        {
            var model = new T();
            model.Data = para;
            // Handles the reply exactly as GetModelAsy does.
            Action<string, Exception> callback = (str, ex) =>
            {
                if (ex == null)
                {
                    ex = TrySaveLogFunc(() =>
                    {
                        model.Init(str);
                    }, 1, model);
                }
                else
                {
                    SaveLog(ex, model);
                }
                CallBackInvoke(func, model, ex);
            };
            // POST goes to the caller's uri and GET to the NameSpace address. The global fields
            // are never sent here, since isAll is not passed on.
            if (string.Equals("post", method, StringComparison.CurrentCultureIgnoreCase))
            {
                HttpHelperEx.HttpForAsy(uri, GetData(para, false), callback, timeout, "post");
            }
            else
            {
                HttpHelperEx.HttpForAsy(GetUrl(model.NameSpace, IsNeedPort), GetData(para, false), callback, timeout, "get");
            }
        }

        /// <summary>
        /// 同步或异步获取网络数据对象
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="func">异步回调函数</param>
        /// <param name="isAll">是否附加token等头信息</param>
        /// <param name="timeout">超时时间设定</param>
        /// <param name="isAsy">是否异步</param>
        /// <param name="method">方式：get||post</param>
        /// <param name="IsNeedPort">是否要端口</param>
        public static void GetModelx(object para, Action<T, Exception> func, bool isAsy = true, bool isAll = false, int timeout = 0, string method = "post", bool IsNeedPort = true)
        {
            // The asynchronous branch returns at once. The synchronous branch blocks the calling
            // thread, yet still hands the result to func through the dispatcher.
            if (isAsy)
            {
                GetModelAsy(para, func, isAll, timeout, method, IsNeedPort);
            }
            else
            {
                try
                {
                    // IsNeedPort is not used on this branch; GetModel always targets the endpoint
                    // address.
                    var model = GetModel(para, isAll, timeout, method);
                    CallBackInvoke(func, model, null);
                }
                catch (Exception ex)
                {
                    // On failure func gets a fresh, unparsed T with the exception, so it must
                    // check the error before using the model.
                    CallBackInvoke(func, new T(), ex);
                }
            }
        }

        /// <summary>
        /// 同步或异步获取网络数据对象-经典资源库
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="func">异步回调函数</param>
        /// <param name="isAll">是否附加token等头信息</param>
        /// <param name="timeout">超时时间设定</param>
        /// <param name="isAsy">是否异步</param>
        /// <param name="method">方式：get||post</param>
        /// <param name="IsNeedPort">是否要端口</param>
        public static void GetModelxForClassicResources(string uri, object para, Action<T, Exception> func, bool isAsy = true, bool isAll = false, int timeout = 0, string method = "post", bool IsNeedPort = true)
        {
                // isAsy is not used; this request is always asynchronous.
                GetModelAsyForClassicResources(uri, para, func, isAll, timeout, method, IsNeedPort);
        }

        /// <summary>
        /// 获取网络数据对象
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="func">回调函数</param>
        /// <param name="isAsy">是否异步</param>
        /// <param name="isAll">是否附加全局参数</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="method">方式：GET或是POST</param>
        /// <param name="IsNeedPort">是否要端口</param>
        public static void GetModel(object para, Action<T> func, bool isAsy = true, bool isAll = false, int timeout = 0, string method = "post", bool IsNeedPort = true)
        {
            // func runs only on success; a failure leaves just the log entries.
            GetModelx(para, (m, e) =>
            {
                if (e == null && func != null)
                {
                    func(m);
                }
            }, isAsy, isAll, timeout, method, IsNeedPort);
        }

        /// <summary>
        /// 获取网络数据对象-经典资源库
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="func">回调函数</param>
        /// <param name="isAsy">是否异步</param>
        /// <param name="isAll">是否附加全局参数</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="method">方式：GET或是POST</param>
        /// <param name="IsNeedPort">是否要端口</param>
        public static void GetModelForClassicResources(string uri, object para, Action<T> func, bool isAsy = true, bool isAll = false, int timeout = 0, string method = "post", bool IsNeedPort = true)
        {
            GetModelxForClassicResources(uri, para, (m, e) =>
            {
                if (e == null && func != null)
                {
                    func(m);
                }
            }, isAsy, isAll, timeout, method, IsNeedPort);
        }

        /// <summary>
        /// 获取网络数据对象
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="func">回调函数</param>
        /// <param name="msg">弹出文字</param>
        /// <param name="mask">蒙版</param>
        /// <param name="isAsy">是否异步</param>
        /// <param name="isAll">是否附加全局参数</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="method">方式：GET或是POST</param>
        public static void GetModelx(object para, Action<T, Exception> func, INetMask mask, string msg = null, bool isAsy = true, bool isAll = false, int timeout = 0, string method = "post")
        {
            // The overlay is requested before the call, and the wrapped callback closes it after
            // func returns. IsNeedPort is not forwarded, so the endpoint address is used.
            DelayShow delay = new DelayShow(mask);
            if (null != mask)
            {
                delay.Show(string.IsNullOrEmpty(msg) ? "正在加载，请稍候..." : msg);
            }
            GetModelx(para, (m, e) =>
            {
                if (func != null)
                {
                    func(m, e);
                }
                if (null != mask)
                {
                    delay.Close();
                }
            }, isAsy, isAll, timeout, method);
        }

        /// <summary>
        /// 获取网络数据对象
        /// </summary>
        /// <param name="para">参数</param>
        /// <param name="func">回调函数</param>
        /// <param name="msg">弹出文字</param>
        /// <param name="mask">蒙版</param>
        /// <param name="isAsy">是否异步</param>
        /// <param name="isAll">是否附加全局参数</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="method">方式：GET或是POST</param>
        public static void GetModel(object para, Action<T> func, INetMask mask, string msg = null, bool isAsy = true, bool isAll = false, int timeout = 0, string method = "post")
        {
            // On error the mask reports through SendMessage unless m.CanNetOut is true or IsNetOut
            // returns true. Because of short-circuiting, IsNetOut and its connectivity check run
            // only when CanNetOut is false. On success func gets the model.
            GetModelx(para, (m, e) =>
            {
                if (e != null)
                {
                    if (!m.CanNetOut && !IsNetOut(e))
                    {
                        mask.SendMessage(m.NameSpace, e);
                    }
                }
                else
                {
                    func(m);
                }
            }, mask, msg, isAsy, isAll, timeout, method);
        }


        /// <summary>
        /// mask延时控制
        /// </summary>
        private class DelayShow
        {
            /// <summary>
            /// The mask opens only if Close has not come within 200 ms of Show, and once open it
            /// stays at least 500 ms. A reply at 100 ms shows nothing. A reply at 300 ms closes it
            /// at the 700 ms tick, and a reply at 1000 ms closes it at once.
            /// </summary>
            const int opndelay = 200;
            const int closedelay = 500;
            /// <summary>
            /// _isopen marks the mask as opened, _isclose records that Close was called, and
            /// _closestate marks that the 500 ms minimum has passed.
            /// </summary>
            bool _isopen;
            bool _isclose;
            bool _closestate;
            INetMask _mask;
            public DelayShow(INetMask mask)
            {
                _mask = mask;
            }

            /// <summary>
            /// DispatcherTimer ticks on the calling thread's dispatcher, so Show needs a thread
            /// with a running dispatcher; the timer stops after its first tick.
            /// </summary>
            void DelayDo(int interval, Action func)
            {
                var time = new System.Windows.Threading.DispatcherTimer();
                time.Interval = TimeSpan.FromMilliseconds(interval);
                time.Tick += (s, e) =>
                {
                    func();
                    time.Stop();
                };
                time.Start();
            }

            public void Show(string msg = null)
            {
                DelayDo(opndelay, () =>
                {
                    if (!_isclose)
                    {
                        _isopen = true;
                        _mask.OpenMask(msg);
                        DelayDo(closedelay, () =>
                        {
                            // Honours a Close that arrived while the mask was open but younger
                            // than 500 ms.
                            if (_isclose)
                            {
                                _mask.CloseMask();
                            }
                            _closestate = true;
                        });
                    }
                });
            }



            public void Close()
            {
                // Only the first call acts. If the mask is not yet open or still within its
                // minimum time, the pending timers close it instead.
                if (!_isclose)
                {
                    _isclose = true;
                    if (_isopen && _closestate)
                    {
                        _mask.CloseMask();
                    }
                }
            }
        }
    }
}
