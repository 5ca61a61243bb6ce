namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
   /// <summary>
   /// Tells where a delete was started, so the right list can be updated.
   /// </summary>
   public enum DeleteFrom
    {
        /// <summary>
        /// 在教科书中删除
        /// </summary>
       BookStoer,
        /// <summary>
        /// 在教师书架中删除
        /// </summary>
        BookShelf,
        /// <summary>
        /// 在下载资料中删除
        /// </summary>
        ReferenceMaterial
    }
}
