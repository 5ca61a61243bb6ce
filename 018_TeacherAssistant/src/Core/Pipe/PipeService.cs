/*
 * Holds a single pipe server, created in the static constructor, and routes each client message by
 * its Id. One message republishes the classroom refresh event on the UI thread. Another opens the
 * tool center dialog to publish a video path sent by the client. Messages flagged IsError and
 * unknown Ids are ignored, and any exception in handling is logged rather than returned to the
 * pipe.
 */
using TeacherAssistant.Controls.VideoEditer.ViewModel;
using NamedPipeWrapper;
using System;
using System.Windows;
using TeacherAssistant.Modules.Classroom;
using TeacherAssistant.Modules.ToolCenter;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Core.Pipe
{
    public static class PipeService
    {

        private static TeacherAssistantPipeService pipeService = null;
        static PipeService()
        {
            pipeService = new TeacherAssistantPipeService();
            // The handler is attached before Start can be called, so no message arrives without a
            // subscriber.
            pipeService.ClientMessage += new ConnectionMessageEventHandler<PipeMessage, PipeMessage>(Server_ClientMessage);
        }
        private static System.Action OpenToolCenteraction;
        /// <summary>
        /// 收到消息
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="message"></param>
        private static void Server_ClientMessage(NamedPipeConnection<PipeMessage, PipeMessage> connection, PipeMessage message)
        {

            try
            {

                if (message.IsError)
                    return;
                switch (message.Id)
                {
                    //教学助手更新课堂视频推送
                    case "TeacherAssistant_Func_RefreshClassRoom":
                        // Invoke makes the pipe handler wait until the event has been published on
                        // the UI thread.
                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            App.GetEvent<MyClassroomViewListModel.RefreshMyClassroomViewListEvent>().Publish(new object());
                        }));
                        break;
                    case "TeacherAssistant_Func_UploadWeCourse":
                        var videopath = message.Message;
                        // An empty or null path is dropped without a dialog.
                        if (!string.IsNullOrEmpty(videopath))
                        {
                            // BeginInvoke queues the dialog so the pipe handler does not wait for
                            // ShowDialog to close. PublishRes runs once the dialog has loaded.
                            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ToolCenterView toolCenterView = new ToolCenterView(App.User);
                                // The video path is published with the WeikeTong source type.
                                toolCenterView.Loaded += (s, e) => toolCenterView.PublishRes(videopath, VideoSaveViewModel.ResourcesSourceType.WeikeTong);
                                toolCenterView.ShowDialog();
                            }));
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                Logger.Log.Error("接受通道信息异常", ex);
            }
        }


        /// <summary>
        /// 启动服务
        /// </summary>
        public static void Start()
        {
            // Start and Stop simply forward to the single server instance.
            pipeService.Start();
        }

        public static void Stop()
        {
            pipeService.Stop();
        }
    }
}
