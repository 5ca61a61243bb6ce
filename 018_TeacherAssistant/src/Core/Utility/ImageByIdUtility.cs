/*
 * Loads images by id in two HTTP steps on a background task. It first asks the configured
 * GetImageById endpoint for a URL, then downloads the bytes from that URL. UserManager.GetUserLogo
 * turns the bytes, or null, into a BitmapImage. GetImageById hands a single result to a callback.
 * GetImageByList assigns each list item's SImage on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using Quanevel.Common.Controls;
using System.Windows.Media.Imaging;
using System.Net;
using Quanevel.Common.Utility;
using TeacherAssistant.Services;
using System.Windows;

namespace TeacherAssistant.Core.Utility
{
    public class ImageByIdUtility
    {
        /// <summary>
        /// 根据图片ID获取图片
        /// </summary>
        /// <param name="id">图片ID</param>
        /// <param name="size">指定大小 1:原图 2:50x50的小图</param>
        /// <param name="ac">执行方法 这是异步的 在这里获得图片 返回委托</param>
        public static void GetImageById(string id,string size,Action<BitmapImage> ac)
        {
            AsyncHelper.DoAsync(() => {
                try
                {
                    WebClient wc = new WebClient();
                    // Size "1" asks for the original image and "2" for the 50x50 one. The response
                    // body is used directly as the image address, and UriKind.RelativeOrAbsolute
                    // accepts both relative and absolute forms.
                    var result = wc.DownloadString(string.Format(AppConfig.GetImageById + "&id={0}&size={1}", id,size));
                    return wc.DownloadData(new Uri(result, UriKind.RelativeOrAbsolute));
                }
                catch (Exception)
                {
                    // A failed request or download yields null. The completion callback then
                    // passes the default image from GetUserLogo(null).
                    return null;
                }
            },
            e =>
            {
                //异步调用异常 
                if (e.Result != null && e.Error == null)
                {
                    //将获取到的字节流转换为图片格式
                    var imgSource = UserManager.Instance.GetUserLogo(e.Result);
                    //指定UI线程赋值Image.Source = img;
                    if (ac != null) ac(imgSource);
                }
                else {
                    //查询失败 返回默认图片
                    if (ac != null) ac(UserManager.Instance.GetUserLogo(null));
                }
            });
        }

        /// <summary>
        /// Items are fetched one after another on a single background task, always at size "2".
        /// Nothing is passed for completion, so callers get no signal when the loop ends.
        /// </summary>
        public static void GetImageByList(List<IImamge> list)
        {
            AsyncHelper.DoAsync(() => {
                foreach (var item in list)
                {
                    // A failure on one item skips only that item. Its SImage keeps its previous
                    // value and the loop moves on to the next item.
                    try
                    {
                        WebClient wc = new WebClient();
                        var result = wc.DownloadString(string.Format(AppConfig.GetImageById + "&id={0}&size={1}", item.ImageId, "2"));
                        var img = wc.DownloadData(new Uri(result, UriKind.RelativeOrAbsolute));
                        BitmapImage rtImage;//这个是返回图片 放到下面的UI线程里赋值
                        if (img != null)
                        {
                            //将获取到的字节流转换为图片格式
                            rtImage = UserManager.Instance.GetUserLogo(img);
                        }
                        else
                        {
                            rtImage = UserManager.Instance.GetUserLogo(null);
                        }
                        // Freezing is required because the bitmap is created on the worker thread
                        // but read on the UI thread. WPF does not allow an unfrozen Freezable to
                        // cross threads.
                        rtImage.Freeze();
                        // Invoke is synchronous, so the worker waits until the UI thread has set
                        // SImage before it fetches the next item.
                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            item.SImage = rtImage;
                        }));
                    }
                    catch (Exception)
                    {
                    }
                }
            },null);
        }
    }
}
