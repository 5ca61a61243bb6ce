using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    /// <summary>
    /// Where a book download of the shared downloader (BookReader's BookCenter.Network) was started, kept in the
    /// downloader's Properties next to its book ("0" is the book store).
    /// </summary>
    public static class LoaderFromExtent
    {
        public const string LoaderTypeKey = "LoaderType";

        /// <summary>
        /// The Properties a new book download carries.
        /// </summary>
        public static Dictionary<string, object> Props(LoaderFrom from, string bookId, string bookName)
        {
            return new Dictionary<string, object>
            {
                { LoaderTypeKey, ((int)from).ToString() },
                { LoaderExtent.BookInfoKey, new BookInfo { EbookId = bookId, EbookName = bookName } }
            };
        }

        public static string GetLoaderType(this SimpleDownloader loader)
        {
            object value;
            return loader.Properties.TryGetValue(LoaderTypeKey, out value) ? value as string : null;
        }

        public static LoaderFrom GetLoaderFrom(this SimpleDownloader loader)
        {
            LoaderFrom from;
            return Enum.TryParse(loader.GetLoaderType(), out from) ? from : LoaderFrom.FromLog;
        }
    }
}
