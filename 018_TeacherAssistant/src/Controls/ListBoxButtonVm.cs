/*
 * A view model that gives a list item a delete command for an associated textbook. The command
 * copies the chosen teaching chapter into a Book and removes it only when the app is online, the
 * chapter is not the one being edited, and the user confirms. The server delete runs in the
 * background behind a busy prompt. On success it publishes a deletion event, updates the chapter
 * cache and local textbook info, and removes the chapter's stored info. On failure it closes the
 * prompt with a warning instead.
 */
using System.Windows.Input;
using TeacherAssistant.Models.AssociateBook;
using TeacherAssistant.Services;

using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Controls
{
    public class ListBoxButtonVm : ViewModelBase
    {
        public ListBoxButtonVm()
        {
            DeleteCom = new DelegateCommand<object>(onDeleteCom);
        }

        private ICommand _deleteCom;
        public ICommand DeleteCom
        {
            get { return _deleteCom; }
            set { _deleteCom = value; }
        }
        private void onDeleteCom(object obj)
        {
            if (obj != null)
            {
               
                // TextbookId becomes FolderId, which the edit check and the local cleanup use.
                // BookId becomes Id, which is sent to the server delete.
                TeacherAssistant.Models.TeachingChapter t = obj as TeacherAssistant.Models.TeachingChapter;
                Book book = new Book
                 {
                     FolderId = t.TextbookId,
                     FolderName = t.ObjectName,
                     SubjectId = t.SubjectId,
                     SubjectName = t.SubjectName,
                     VolumeId = t.VolumeId,
                     VolumeName = t.VolumeName,
                     EditionId = t.EditionId,
                     EditionName = t.EditionName,
                     Id = t.BookId
                 };
                DeleteAssociateBook(book);
            }
        }
        private void DeleteAssociateBook(Book abook)
        {
            
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            
            // A chapter that is currently open for editing cannot be removed.
            if (abook.FolderId == App.CurrentTeachingChapterId)
            {
                Msg.ShowInfo("该教材正在编辑，请退出编辑后再进行删除操作！");
                return;
            }
            if (Msg.ShowConfirm("确定删除关联的教材？"))
            {
                

                Msg.ShowBusyPrompt("正在删除教材，请稍候...");
                // This is set by the background work and read in the completion callback, so a
                // delete the server refused can be told apart from one that threw.
                bool data = false;
                AsyncHelper.DoAsync(() =>
                {
                    data = AssociateBookManager.Instance.DeleteAssociateBook(abook.Id);
                }, (e) =>
                {

                    // A thrown error and a false result both end with the same warning, and every
                    // path closes the busy prompt.
                    if (e.Error == null)
                    {
                        if (data == true)
                        {
                            // Subscribers receive the same Book that was built from the chapter,
                            // with both Id and FolderId filled in.
                            App.GetEvent<AssociateBookDeleteEvent>().Publish(abook);
                            //更新缓存内容
                            UserManager.Instance.UpdateTeachingChapterCache(abook, false);
                            AssociateBookManager.Instance.HasGetTextBookOnline = false;
                            AssociateBookManager.Instance.UpdateLocalTextBooksInfo();
                            //删除文件信息
                            AssociateBookManager.Instance.DeleteTeachingChapterInfo(abook.FolderId);
                            Msg.CloseBusyPrompt();
                        }
                        else
                        {

                            Msg.CloseBusyPrompt("删除教材失败！", Quanevel.Common.Controls.Windows.PromptEnum.Warning);
                        }
                    }
                    else
                    {
                        Msg.CloseBusyPrompt("删除教材失败！", Quanevel.Common.Controls.Windows.PromptEnum.Warning);
                    }
                });

            }
        }
    }
}
