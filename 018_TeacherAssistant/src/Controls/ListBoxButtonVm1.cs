/*
 * Removes a textbook association. DeleteCom receives a TeachingChapter, onDeleteCom maps it to a
 * Book, and DeleteAssociateBook checks connectivity, refuses the textbook currently being edited,
 * asks for confirmation, then calls the delete service in the background and, on success,
 * publishes AssociateBookDeleteEvent and updates the user and textbook caches.
 */
using System.Windows.Input;
using TeacherAssistant.Models;
using TeacherAssistant.Models.AssociateBook;
using TeacherAssistant.Services;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Controls
{
    public class ListBoxButtonVm1 : ViewModelBase
    {

        /// <summary>
        /// 删除相应的关联教材
        /// </summary>
        public ICommand DeleteCom { get; set; }

        public ListBoxButtonVm1()
        {
            DeleteCom = new DelegateCommand<object>(onDeleteCom);
        }

        private void onDeleteCom(object obj)
        {
            if (obj != null)
            {
                var teachingChapter = obj as TeachingChapter;
                // The Book carries two keys: FolderId takes the chapter's TextbookId, compared
                // with the edited chapter and used for local cleanup, while Id takes BookId, which
                // the service delete uses.
                var abook = new Book
                {
                    FolderId = teachingChapter.TextbookId,
                    FolderName = teachingChapter.ObjectName,
                    SubjectId = teachingChapter.SubjectId,
                    SubjectName = teachingChapter.SubjectName,
                    VolumeId = teachingChapter.VolumeId,
                    VolumeName = teachingChapter.VolumeName,
                    EditionId = teachingChapter.EditionId,
                    EditionName = teachingChapter.EditionName,
                    Id = teachingChapter.BookId
                };
                DeleteAssociateBook(abook);
            }
        }

        private void DeleteAssociateBook(Book abook)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb(); return;
            }
            if (abook.FolderId == App.CurrentTeachingChapterId)
            {
                Msg.ShowInfo("该教材正在编辑，请退出编辑后再进行删除操作！");
                return;
            }
            bool conFirm = Msg.ShowConfirm("确定删除关联的教材？");
            if (!conFirm) return;

            // The busy prompt is closed on every completion path, with an error message on
            // failure.
            Msg.ShowBusyPrompt("正在删除教材，请稍候...");
            //Async of view model
            bool data = false;
            // data is captured by both lambdas: the first writes the service result, the second
            // reads it after the work completes, and a thrown exception arrives as arg.Error
            // instead.
            AsyncHelper.DoAsync(() =>
            {
                data = AssociateBookManager.Instance.DeleteAssociateBook(abook.Id);
            }, arg =>
            {
                if (arg.Error == null)
                {
                    if (data)
                    {
                        App.GetEvent<AssociateBookDeleteEvent>().Publish(abook);

                        // Cache updates run only when the service reported success, after
                        // listeners have been told of the deletion.
                        UserManager.Instance.UpdateTeachingChapterCache(abook, false);
                        TeacherAssistant.Services.AssociateBookManager.Instance.HasGetTextBookOnline = false;
                        AssociateBookManager.Instance.UpdateLocalTextBooksInfo();
                        AssociateBookManager.Instance.DeleteTeachingChapterInfo(abook.FolderId);
                        Msg.CloseBusyPrompt();
                    }
                    else
                        Msg.CloseBusyPrompt("删除教材失败！", PromptEnum.Error);
                }
                else
                    Msg.CloseBusyPrompt("删除教材失败！", PromptEnum.Error);
            });
        }
    }
}
