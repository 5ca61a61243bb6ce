/*
 * Static helpers for a WPF editor. They load images from disk paths or pack URIs, decode raw bytes
 * into a rendered bitmap, walk the visual tree, deep-copy objects by binary serialization, and
 * parse hex colours. They also format dates and byte counts, delete or copy folders, compare
 * four-part version strings, compute a screen scale factor and run regex checks. The methods share
 * no state: PathToBitmapImage calls GetImgSize, CopyDir recurses into itself, and SetDataBaseDir
 * changes the process-wide current directory.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
  public class Utils
  {
    /// <summary>
    /// 将路径转换为图片
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static BitmapImage PathToBitmapImage(string filePath, Size sizeCustom = default(Size))
    {
      // Pack URIs name embedded resources, so only plain file paths are checked for existence. The
      // prefix test ignores case, and a missing file is logged and yields null.
      if (!filePath.StartsWith("pack://application:", true, null))
      {
        if (!File.Exists(filePath))
        {
          Logger.Log.Error("文件：" + filePath + "不存在，不能创建图片对象！");
          return null;
        }
      }

      BitmapImage image = new BitmapImage();
      image.BeginInit();
      image.UriSource = new Uri(filePath);
      // An explicit size wins. Each nonzero dimension is applied on its own, so a lone width keeps
      // the aspect ratio. default(Size) is 0x0 and falls through to the else branch.
      if (sizeCustom.Width != 0 || sizeCustom.Height != 0)
      {
        if (sizeCustom.Width != 0)
        {
          image.DecodePixelWidth = (int)sizeCustom.Width;
        }

        if (sizeCustom.Height != 0)
        {
          image.DecodePixelHeight = (int)sizeCustom.Height;
        }
      }
      else
      {
        // Without a custom size, tall images are decoded at a height of 768; for example, 2000
        // wide by 3000 high decodes to about 512 by 768. A path that GetImgSize cannot open
        // reports height 0 and is left at full size.
        if (GetImgSize(filePath).Height > 768)
        {
          image.DecodePixelHeight = 768;
          //If both DecodePixelWidth and DecodePixelHeight are set, then the image will be stretched
          //to fill the provided size, instead of maintaining it's aspect ratio.
          //So only set DecodePixelHeight
        }
      }

      // OnLoad reads the whole image during EndInit, so the file is not held afterwards. Freeze
      // makes the result immutable and usable from other threads.
      image.CreateOptions = BitmapCreateOptions.DelayCreation;
      image.CacheOption = BitmapCacheOption.OnLoad;
      image.EndInit();
      image.Freeze();
      return image;
    }

    /// <summary>
    /// 将路径转换为图片
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static BitmapImage PathToBitmapImageByStream(string filePath)
    {
      // This is the same existence rule as PathToBitmapImage, but a missing file returns null
      // without logging.
      if (!filePath.StartsWith("pack://application:", true, null))
      {
        if (!File.Exists(filePath))
        {
          return null;
        }
      }

      // Disk files are read fully into memory so the file is not locked, while pack URIs use the
      // application resource stream. The using block disposes the stream on return, which is why
      // the OnLoad cache below is needed to decode before then.
      using(Stream stream = filePath.StartsWith("pack://application:", true, null) ? Application.GetResourceStream(new Uri(filePath)).Stream : new MemoryStream(File.ReadAllBytes(filePath)))
      {
        BitmapImage image = new BitmapImage();
        image.BeginInit();
        image.StreamSource = stream;
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.EndInit();
        return image;
      }
    }

    /// <summary>
    /// 获取图片大小
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static Size GetImgSize(string filePath)
    {
      // GDI+ loads the full image only to read its pixel size. Any failure, such as a missing file
      // or an unknown format, gives 0x0 instead of an exception.
      try
      {
        System.Drawing.Bitmap src = new System.Drawing.Bitmap(filePath);
        Size size = new Size(src.Width, src.Height);
        src.Dispose();
        return size;
      }
      catch
      {
        return default(Size);
      }
    }
    /// <summary>
    /// The decoder is picked from PictureType, and other values leave it null, so w and h stay 0
    /// and the result is null. Decode errors are swallowed with the same outcome. Only the first
    /// frame is used, even for a GIF.
    /// </summary>
    public static RenderTargetBitmap ByteToBitmap(byte[] data, PictureType pt)
    {
      int w = 0;
      int h = 0;
      RenderTargetBitmap rtBitmap = null;
      DrawingVisual dv = null;
      System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
      try
      {
        BitmapDecoder decoder = null;
        DrawingContext dr;
        switch (pt)
        {
          case PictureType.Png:
            decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
            break;
          case PictureType.Jpg:
            decoder = new JpegBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
            break;
          case PictureType.Gif:
            decoder = new GifBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
            break;
        }
        if (decoder != null)
        {

          // Frame Width and Height are in device-independent units and are truncated to int.
          w = (int)decoder.Frames[0].Width;
          h = (int)decoder.Frames[0].Height;


          if ((w != 0 && h != 0))
          {

            dv = new DrawingVisual();
            dr = dv.RenderOpen();
            dr.DrawImage(decoder.Frames[0], new Rect(0, 0, w, h));

            dr.Close();
          }
        }
      }
      catch (Exception)
      {
      }


      // Rendering happens outside the try block and only when both dimensions are nonzero. The
      // visual is drawn once into a Pbgra32 bitmap of w by h.
      if (w != 0 && h != 0)
      {
        rtBitmap = new RenderTargetBitmap(w, h, 0, 0, PixelFormats.Pbgra32);
        rtBitmap.Render(dv);
      }
      return rtBitmap;

    }

    /// <summary>
    /// 向上查找父元素
    /// 用VisualTreeHelper查找顺利且方便
    /// </summary>
    /// <typeparam name="T">要查找的父元素类型</typeparam>
    /// <param name="obj">起始元素</param>
    /// <returns>满足类型的父元素,没找到返回NULL</returns>
    public static T FindVisualParent<T>(DependencyObject obj) where T : class
    { 
      // The start element itself is tested first, so it is returned when it is already a T. The
      // walk ends at the root, whose parent is null.
      while (obj != null)
      {
        if (obj is T)
        {
          return obj as T;
        }
        obj = VisualTreeHelper.GetParent(obj);
      }
      return null;
    }

    /// <summary>
    /// 向下查找子元素
    /// </summary>
    /// <typeparam name="T">要查找的子元素类型</typeparam>
    /// <param name="obj">起始元素</param>
    /// <returns>满足类型的子元素,没找到返回NULL</returns>
    public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
    {
      // The search is depth-first and pre-order: each child is tested before its descendants. For
      // example, a match under child 0 is returned before child 1 is looked at, even if child 1 is
      // itself a T.
      if (obj != null)
      {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
        {
          DependencyObject child = VisualTreeHelper.GetChild(obj, i);
          if (child != null && child is T)
          {
            return (T)child;
          }
          else
          {
            T childOfChildren = FindVisualChild<T>(child);
            if (childOfChildren != null)
            {
              return childOfChildren;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// 深拷贝
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="item"></param>
    /// <returns></returns>
    public static T DeepCopy<T>(T item) where T : class
    {
      // The object is round-tripped through BinaryFormatter, so every type in the object graph
      // must be serializable. Any failure returns null.
      T finalResult = default(T);
      try
      {
        BinaryFormatter formatter = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();
        formatter.Serialize(stream, item);//序列化对象
        stream.Seek(0, SeekOrigin.Begin);
        finalResult = formatter.Deserialize(stream) as T;//反序列化对象
        stream.Close();
      }
      catch (Exception)
      {
      }
      return finalResult;
    }

    /// <summary>
    /// 获得颜色
    /// </summary>
    /// <param name="colorName"></param>
    /// <returns></returns>
    public static Color ToColor(string colorName)
    {
      // Replace drops every '#', not only the leading one. The hex text is read as ARGB:
      // "#80FF0000" gives A=128, R=255, G=0, B=0, while a six-digit "FF0000" leaves A at 0.
      if (colorName.StartsWith("#"))
      {
        colorName = colorName.Replace("#", string.Empty);
      }
      int v = int.Parse(colorName, NumberStyles.HexNumber);
      return new Color()
      {
        A = Convert.ToByte((v >> 24) & 255),
        R = Convert.ToByte((v >> 16) & 255),
        G = Convert.ToByte((v >> 8) & 255),
        B = Convert.ToByte((v >> 0) & 255)
      };
    }

    /// <summary>
    /// 获取标准的时间格式
    /// </summary>
    /// <param name="dateString"></param>
    /// <returns></returns>
    public static DateTime GetFormatDate(string dateString)
    {
      // Unparseable or null text falls back to the current local time. Parsing follows the current
      // culture.
      DateTime date = DateTime.Now;
      if (!DateTime.TryParse(dateString, out date))
      {
        date = DateTime.Now;
      }
      return date;
    }

    /// <summary>
    /// 将文件大小格式化
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public static string GetFormatSize(string size)
    {
      // Null or empty input gives "", and non-numeric text is returned as is. Each unit step is
      // 1024, rounded to two decimals: "1536" gives "1.5KB" and "1048576" gives "1MB". Anything
      // from 1024 GB upward is still shown in GB.
      if (string.IsNullOrEmpty(size))
      {
        return "";
      }
      double fileByte = 0;
      //如果数据不是数字，直接返回原值
      if (!double.TryParse(size, out fileByte))
      {
        return size;
      }
      if (fileByte < 1024)
        return Math.Round((double)fileByte, 2).ToString() + "B";
      else if ((fileByte / 1024) < 1024)
        return Math.Round((double)fileByte / 1024, 2).ToString() + "KB";
      else if ((fileByte / Math.Pow(1024, 2)) < 1024)
        return Math.Round((double)fileByte / Math.Pow(1024, 2), 2).ToString() + "MB";
      else
        return Math.Round((double)fileByte / Math.Pow(1024, 3), 2).ToString() + "GB";
    }

    /// <summary>
    /// 清空文件夹
    /// </summary>
    /// <param name="path"></param>
    public static void ClearPath(string path)
    {
      // The folder itself is removed together with everything inside it. Failures are logged and
      // not rethrown.
      try
      {
        if (Directory.Exists(path))
        {
          Directory.Delete(path, true);
        }
      }
      catch (Exception ex)
      {
        Logger.Log.Error("删除文件夹失败", ex);
      }
    }

    /// <summary>
    /// Only files directly in the folder are deleted, and subfolders and the folder remain. The
    /// read-only attribute is cleared first because File.Delete refuses read-only files.
    /// </summary>
    public static void RemovePath(string path)
    {
      try
      {
        if (Directory.Exists(path))
        {
          foreach (string p in Directory.GetFiles(path))
          {
            if (File.Exists(p))
            {
              var del = new FileInfo(p);
              if (del.Attributes.ToString().IndexOf("ReadOnly") != -1)
                del.Attributes = FileAttributes.Normal;
              File.Delete(p);
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.Log.Error("清空文件夹失败", ex);
      }
    }

    /// <summary>
    /// 设置数据库路径
    /// </summary>
    /// <returns></returns>
    public static void SetDataBaseDir()
    {
      // Relative paths, such as a database file, then resolve against the application's base
      // directory instead of the launch directory. This affects the whole process.
      Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
    }

    /// <summary>
    /// 第二个版本号是否大于第一个版本号
    /// </summary>
    /// <param name="LocalVersion"></param>
    /// <param name="OnlineVersion"></param>
    /// <returns></returns>
    public static bool CombineVersion(string LocalVersion, string OnlineVersion, int expIndex)
    {
      try
      {
        string local = LocalVersion.Substring(expIndex);
        string online = OnlineVersion.Substring(expIndex);
        //在线升级时，排在“V”字母后面的数字（本地）小于其他数字（在线），却显示比其他的小
        string[] localNumArray = local.Split('.');
        string[] onlineNumArray = online.Split('.');

        int OnlineVersion1 = int.Parse(onlineNumArray[0]);
        int OnlineVersion2 = int.Parse(onlineNumArray[1]);
        int OnlineVersion3 = int.Parse(onlineNumArray[2]);
        int OnlineVersion4 = int.Parse(onlineNumArray[3]);

        int LocalVersion1 = int.Parse(localNumArray[0]);
        int LocalVersion2 = int.Parse(localNumArray[1]);
        int LocalVersion3 = int.Parse(localNumArray[2]);
        int LocalVersion4 = int.Parse(localNumArray[3]);

        if (OnlineVersion1 > LocalVersion1)
        {
          return true;
        }
        if (OnlineVersion2 > LocalVersion2 && OnlineVersion1 == LocalVersion1)
        {
          return true;
        }
        if (OnlineVersion3 > LocalVersion3 && OnlineVersion1 == LocalVersion1 && OnlineVersion2 == LocalVersion2)
        {
          return true;
        }
        if (OnlineVersion4 > LocalVersion4 && OnlineVersion3 == LocalVersion3 && OnlineVersion1 == LocalVersion1 && OnlineVersion2 == LocalVersion2)
        {
          return true;
        }
        return false;
      }
      catch (Exception ex)
      {
        Logger.Log.Error(ex);
        return false;
      }

    }
    /// <summary>
    /// 获取大屏上的缩放点
    /// </summary>
    /// <returns></returns>
    public static double GetScale()
    {
      //设置大屏幕缩放比例
      double scale = 1;
      // The second monitor is used when more than one exists, otherwise the first.
      System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.AllScreens.Count() > 1 ? System.Windows.Forms.Screen.AllScreens[1] : System.Windows.Forms.Screen.AllScreens[0];
      int width = screen.Bounds.Width;
      int height = screen.Bounds.Height;
      // The screen is compared with a 4:3 shape, using integer division. A wider screen scales by
      // height against 768, otherwise by width against 1024; for example, 1920x1080 gives 1440 >
      // 1080, so the scale is 1080/768 = 1.40625.
      if (width * 3 / 4 > height)
      {
        scale = 1.0 * height / 768;
      }
      else
      {
        scale = 1.0 * width / 1024;
      }
      return scale;
    }

    /// <summary>
    /// E-Mail格式验证
    /// </summary>
    /// <param name="email">E-Mail字符串</param>
    /// <returns></returns>
    public static bool CheckEmailStatus(string email)
    {
      // 字符串是否等于要求的的字符串
      string pattern = @"([a-zA-Z0-9_\.\-])+\@(([a-zA-Z0-9\-])+\.)+([a-zA-Z0-9]{2,5})+";
      // The pattern is not anchored, so any substring in e-mail form makes the whole string match.
      if (Regex.IsMatch(email, pattern))
        return true;
      else
        return false;
    }
    /// <summary>
    /// 特殊字符检测
    /// </summary>
    /// <param name="checkSting">检测字符串</param>
    /// <returns></returns>
    public static bool CheckStringFormat(string checkSting)
    {
      // This returns true when any listed ASCII or full-width punctuation character appears.
      // Letters, digits, spaces and underscores do not count.
      Regex r = new Regex("[~!@#$%^&*()=+[\\]{}''\";:/?.,><`|！·￥…—（）\\-、；：。，》《]");
      return r.IsMatch(checkSting);
    }
    /// <summary>
    /// 文件夹复制
    /// </summary>
    /// <param name="srcPath">源文件夹</param>
    /// <param name="aimPath">目标文件夹</param>
    /// <returns></returns>
    public static bool CopyDir(string srcPath, string aimPath)
    {
      // A trailing separator is added so that child names can be joined by plain concatenation. An
      // empty aimPath throws here and the method returns false. Subfolders are copied recursively,
      // and existing files are overwritten.
      try
      {
        // 检查目标目录是否以目录分割字符结束如果不是则添加之
        if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
          aimPath += Path.DirectorySeparatorChar;
        // 判断目标目录是否存在如果不存在则新建之
        if (!Directory.Exists(aimPath))
          Directory.CreateDirectory(aimPath);
        // 得到源目录的文件列表，该里面是包含文件以及目录路径的一个数组
        string[] fileList = Directory.GetFileSystemEntries(srcPath);
        //遍历所有的文件和目录
        foreach (string file in fileList)
        {
          //先当作目录处理如果存在这个目录就递归Copy该目录下面的文件
          if (Directory.Exists(file))
            CopyDir(file, aimPath + Path.GetFileName(file));
          //否则直接Copy文件
          else
            File.Copy(file, aimPath + Path.GetFileName(file), true);
        }
        // An exception midway leaves whatever was already copied and returns false.
        return true;
      }
      catch
      {
        return false;
      }
    }
  }

}
