/*
 * Uploads one file with form fields to a URL on a background task, updating the base uploader's
 * progress and state as it goes. Start stores the cancellation source that Pause later cancels. On
 * success it sets Result, state and finish time, then raises Completed. An error that is not a
 * cancellation is logged and marks the task failed.
 */
using System;
using System.Collections.Specialized;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;


namespace TeacherAssistant.Core
{
    /// <summary>
    /// 这是一个过时类
    /// </summary>
    [Obsolete]
    public class UploaderSimple : Quanevel.Common.NetTask.Uploader
    {
        public event Action<UploaderSimple> Completed;

        protected NameValueCollection NameValueCollection;
        protected string Url;

        /// <summary>
        /// Null until Start runs, so a Pause before Start only calls base.Pause.
        /// </summary>
        System.Threading.CancellationTokenSource Token;

        public UploaderSimple(UploaderInfo uploaderItem, string url, NameValueCollection nvc) : base(uploaderItem)
        {
            Url = url;
            NameValueCollection = nvc;
        }

        private string result;
        public string Result
        {
            get { return result; }
            private set { result = value; }
        }

        public override void Start()
        {
            Token = AsyncHelper.DoAsync(t =>
            {
                State = TaskState.Transforming;
                Result = HttpHelper.HttpUploadFile(Url, this.InnerInfo.FileName, NameValueCollection, (r) =>
                  {
                      // Pause stops the upload through this check: the exception ends the work
                      // before the state becomes Transformed.
                      t.ThrowIfCancellationRequested();
                      this.Progress = r;
                  });
                // Set to 100 whatever value the callback last reported.
                this.Progress = 100;
                State = TaskState.Transformed;
                this.FinishDateTime = DateTime.Now;
                this.InnerInfo.IsFinished = true;
                // Raised once State, FinishDateTime and IsFinished show the upload done.
                if (Completed != null) Completed(this);
                return Result;
            }, (e) =>
            {
                // Only failures are handled here; on success the work delegate has already updated
                // the state, and a pause has set it in Pause.
                if (e.Error != null && !e.Cancelled)
                {
                    Logger.Log.Warn("上传出错！", e.Error);
                    State = TaskState.TransformFailed;
                }
            });
        }

        public override void Pause()
        {
            // Cancelling here makes the next progress callback throw.
            if (Token != null) Token.Cancel(true); ;
            base.Pause();
        }
    }
}
