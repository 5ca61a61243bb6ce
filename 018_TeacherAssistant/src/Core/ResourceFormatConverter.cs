namespace TeacherAssistant.Converter
{
    /// <summary>
    /// 资源格式：the format key of a file extension (upper case, with the dot) as the resource
    /// lists filter by it: 1 文字, 2 图片, 3 视频, 4 音频, 5 压缩包, 6 H5课件, 7 动画课件, 8 其他.
    /// </summary>
    public static class GetResFormatByExt
    {
        public static string Convert(string ext)
        {
            switch (ext)
            {
                case ".DOC": case ".DOCX": case ".WPS": case ".TXT": case ".RTF": case ".PDF":
                case ".PPT": case ".PPTX": case ".XLS": case ".XLSX": case ".EDUX":
                    return "1";
                case ".JPG": case ".JPEG": case ".PNG": case ".BMP": case ".GIF":
                    return "2";
                case ".MP4": case ".AVI": case ".WMV": case ".FLV": case ".MOV": case ".MKV":
                    return "3";
                case ".MP3": case ".WAV": case ".WMA": case ".AAC":
                    return "4";
                case ".ZIP": case ".RAR": case ".7Z":
                    return "5";
                case ".HTML": case ".HTM":
                    return "6";
                case ".SWF":
                    return "7";
                default:
                    return "8";
            }
        }
    }
}
