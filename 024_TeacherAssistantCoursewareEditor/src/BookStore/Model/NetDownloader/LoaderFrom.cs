namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
   /// <summary>
   /// Tells where a download was started; FromLog marks a download replayed from the download log.
   /// </summary>
   public enum LoaderFrom
    {
       /// <summary>
       /// 来自教科书
       /// </summary>
       BookStoer,
       /// <summary>
       /// 来自下载资料
       /// </summary>
       ReferenceMaterial,
       /// <summary>
       /// 来自下载资料的日志下载
       /// </summary>
       FromLog
    }
}
