/*
 * Finds, one media item per call, the on-disk path of each media file embedded in a presentation
 * package that has already been extracted, and renames that file to its original name. The
 * constructor builds the media, slide and slide-relationship folder paths under
 * PowerPointAnalyser.TempFolder, in a subfolder named after the file without its extension.
 * GetMediaFullPath loads a slide's media list and relationship table on its first call for that
 * slide and then returns one item per call, so callers must ask for a slide's media in order and
 * without switching slides. GetMediaFullPathInternal does the lookup in the media folder.
 */
namespace Quanevel.Common.Office
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Quanevel.Common.Utility.Logger;

    public class PPTMediaAnalyser
    {
        /// <summary>
        /// Maps a package media file name to the renamed path already made for it, so a media file
        /// shared by several shapes is renamed once and later calls reuse the new path.
        /// </summary>
        private readonly Dictionary<string, string> mediaOriginalNameCache = new Dictionary<string, string>();

        /// <summary>
        /// Key : MediaIndex; Vaule : "MediaIndex*SlideIndex*Id*OriginalName*OriginalID"
        /// </summary>
        private Dictionary<int, string> mediaRelationInfos = new Dictionary<int, string>();

        /// <summary>
        /// Key : Id; Vaule : Name
        /// </summary>
        private Dictionary<string, string> mediaUrlInfos = new Dictionary<string, string>();

        /// <summary>
        /// Counts calls for the current slide: the first call for a slide loads that slide's tables
        /// and later calls take the next index from them until slideNumber changes.
        /// </summary>
        private int mediaIndex;

        /// <summary>
        /// Slide whose tables are currently loaded.
        /// </summary>
        private int? loadedSlideNumber;

        private readonly string mediaPath;

        private readonly string slidesPath;

        private readonly string slideRelsPath;

        private readonly string documentAppXmlPath;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PPTMediaAnalyser(string pptFilePath)
        {
            string folder = PowerPointAnalyser.TempFolder;
            string layerName = Path.GetFileNameWithoutExtension(pptFilePath);
            // The folder name comes only from the file name without its extension, so two
            // presentations with the same name in different folders resolve to the same extraction
            // folder.
            mediaPath = Path.Combine(folder, layerName, "ppt", "media");
            slidesPath = Path.Combine(folder, layerName, "ppt", "slides");
            slideRelsPath = Path.Combine(folder, layerName, "ppt", "slides", "_rels");
            documentAppXmlPath = Path.Combine(folder, layerName, "docProps", "app.xml");
        }

        /// <summary>
        /// Each call advances mediaIndex, so the nth call for one slide reads the media entry keyed
        /// n, and going to another slide and back starts again at key 1. A missing key,
        /// relationship id or file throws inside the try and gives an empty string after logging.
        /// Example: link target "../media/media1.mp4" with original name "intro" gives name
        /// "media1.mp4", the name becomes "intro.mp4", and media1.mp4 is renamed to intro.mp4,
        /// whose path is returned and cached.
        /// </summary>
        public string GetMediaFullPath(int slideNumber)
        {
            string path = string.Empty;
            try
            {
                string slidePath = Path.Combine(slidesPath, $"slide{slideNumber}.xml");
                string slideRelsPath = Path.Combine(this.slideRelsPath, $"slide{slideNumber}.xml.rels");
                if (loadedSlideNumber != slideNumber)
                {
                    mediaIndex = 0;
                }
                mediaIndex++;
                if (mediaIndex == 1)
                {
                    mediaRelationInfos = AnalysisSlideXml.ReadSlideMedias(slidePath);
                    mediaUrlInfos = AnalysisSlideXml.ReadSlideRels(slideRelsPath, "/media/");
                    loadedSlideNumber = slideNumber;
                }
                // Each entry is "kind*p14MediaId*linkId*name*pictureId" (AnalysisSlideXml.ReadSlideMedias),
                // so part 2 is the media link, part 3 the original name and part 1 the p14:media
                // embed used when the link does not lead into the package.
                string[] mediaRelationInfo = mediaRelationInfos[mediaIndex].Split('*');
                string id = mediaRelationInfo[2];
                string url = mediaUrlInfos[id];

                if (string.IsNullOrEmpty(GetMediaFullPathInternal(mediaPath, url)))
                {
                    // Other Path : p14:media
                    url = mediaUrlInfos[mediaRelationInfo[1]];
                }

                string name = Path.GetFileName(url);
                string ext = Path.GetExtension(name); if (ext == null) throw new FileFormatException($@"Embedded media xml file path ""{name}"" has no extension.");
                // The extension comes from the package file, so the renamed file keeps its type
                // even when the original name lacked one.
                if (!mediaRelationInfo[3].EndsWith(ext)) { mediaRelationInfo[3] += ext; }
                if (string.IsNullOrEmpty(name))
                {
                    return string.Empty;
                }
                if (mediaOriginalNameCache.ContainsKey(name))
                {
                    path = mediaOriginalNameCache[name];
                }
                else
                {
                    string fullPath = GetMediaFullPathInternal(mediaPath, url);
                    if (string.IsNullOrEmpty(fullPath))
                    {
                        return string.Empty;
                    }
                    // The new path is the extracted file's full path with its file name swapped
                    // for the original name, so the renamed file stays in the media folder. If a
                    // file already exists at that path, nothing is renamed and the existing path
                    // is returned and cached.
                    path = fullPath.Replace(Path.GetFileName(fullPath), mediaRelationInfo[3]);
                    if (!File.Exists(path))
                    {
                        Microsoft.VisualBasic.Devices.Computer computer = new Microsoft.VisualBasic.Devices.Computer();
                        computer.FileSystem.RenameFile(fullPath, mediaRelationInfo[3]);
                    }
                    mediaOriginalNameCache.Add(name, path);
                }
            }
            catch (Exception ex)
            {
                Log.Error("", ex);
                path = string.Empty;
            }
            return path;
        }

        /// <summary>
        /// 获取资源的完整路径信息
        /// </summary>
        private static string GetMediaFullPathInternal(string directory, string url)
        {
            // A file matches when its name contains the link's file name, not only when the names
            // are equal, and the first match in GetFiles order wins. Null means no file matched. A
            // missing folder throws, and GetMediaFullPath catches that.
            string name = Path.GetFileName(url);
            DirectoryInfo dictoryInfo = new DirectoryInfo(directory);
            foreach (FileInfo file in dictoryInfo.GetFiles())
            {
                if (file.Name.Contains(name))
                {
                    return file.FullName;
                }
            }
            return null;
        }

    }
}
