/*
 * Supports a list of custom review comments. CustomReviewsModel holds one row's state, and its
 * CustomReviewsType mode decides which of three views is visible. CustomReviewsVM owns the
 * observable row collection and exposes commands that take a row as their parameter. Deleting and
 * submitting call HomeworkManager in the background, keep the row disabled until the call
 * completes, and then update the collection. Adding a saved row to the content passes its text to
 * the callback given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TeacherAssistant.Services;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Modules.Homework.WorkComplexModule
{
    public partial class CustomReviewsControl : UserControl
    {
        public CustomReviewsControl()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Shape of one review note as JSON, with field names fixed by the attributes.
    /// </summary>
    public class ReviewsItem
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }
        [Newtonsoft.Json.JsonProperty("noteType")]
        public string NoteType { get; set; }
        [Newtonsoft.Json.JsonProperty("noteText")]
        public string NoteText { get; set; }
        [Newtonsoft.Json.JsonProperty("orderBy")]
        public int OrderBy { get; set; }
        [Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }
    }

    /// <summary>
    /// IsEnable is cleared while a server call for the row is pending, and ReviewsEditTxt holds
    /// input that has not yet been submitted.
    /// </summary>
    public class CustomReviewsModel : NotifyBase
    {
        private bool _IsEditPopupOpend = false;
        public bool IsEditPopupOpend
        {
            get { return _IsEditPopupOpend; }
            set
            {
                _IsEditPopupOpend = value;
                this.RaisePropertyChanged(r => r.IsEditPopupOpend);
            }
        }
        private bool _isEnable = true;

        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                _isEnable = value;
                this.RaisePropertyChanged(r => r.IsEnable);
            }
        }

        private string _ReviewsShowTxt;

        public string ReviewsShowTxt
        {
            get { return _ReviewsShowTxt; }
            set
            {
                _ReviewsShowTxt = value;
                this.RaisePropertyChanged(r => r.ReviewsShowTxt);
            }
        }

        private string _ReviewsEditTxt;

        public string ReviewsEditTxt
        {
            get { return _ReviewsEditTxt; }
            set
            {
                _ReviewsEditTxt = value;
                this.RaisePropertyChanged(r => r.ReviewsEditTxt);
            }
        }

        private bool _isTempleTxt = false;

        public bool IsTempleTxt
        {
            get { return _isTempleTxt; }
            set
            {
                _isTempleTxt = value;
                this.RaisePropertyChanged(r => r.IsTempleTxt);
            }
        }
        /// <summary>
        /// Computed on each read: rows holding template text hide the delete button.
        /// </summary>
        public Visibility VisDeleteBtn { get { return IsTempleTxt ? Visibility.Collapsed : Visibility.Visible; } }

        private string _ReviewsType;
        public string ReviewsType
        {
            get { return _ReviewsType; }
            set
            {
                _ReviewsType = value;
            }
        }

        private string _ReviewsId;
        /// <summary>
        /// The server id of a saved note, passed to DeleteNotes; like ReviewsType, it raises no
        /// change notification.
        /// </summary>
        public string ReviewsId
        {
            get { return _ReviewsId; }
            set
            {
                _ReviewsId = value;
            }
        }

        private CustomReviewsType _CustomReviewsType = CustomReviewsType.Nomal;
        public CustomReviewsType CustomReviewsType
        {
            get { return _CustomReviewsType; }
            set
            {
                // Only the three derived visibilities are announced, and exactly one of VisNomal,
                // VisEdit and VisAdd is Visible for any mode.
                _CustomReviewsType = value;
                //根据改变去更新状态
                this.RaisePropertyChanged(r => r.VisNomal);
                this.RaisePropertyChanged(r => r.VisEdit);
                this.RaisePropertyChanged(r => r.VisAdd);
            }
        }

        public Visibility VisNomal
        {
            get { return CustomReviewsType == CustomReviewsType.Nomal ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility VisEdit
        {
            get { return CustomReviewsType == CustomReviewsType.Edit ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility VisAdd
        {
            get { return CustomReviewsType == CustomReviewsType.Add ? Visibility.Visible : Visibility.Collapsed; }
        }
    }

    public class CustomReviewsVM : NotifyBase
    {

        /// <summary>
        /// Receives a row's display text when that row is added to the content; when null, adding
        /// does nothing.
        /// </summary>
        private Action<string> CustomReviewsAction;

         

        private ObservableCollection<CustomReviewsModel> _ItemSource = new ObservableCollection<CustomReviewsModel>();

        public ObservableCollection<CustomReviewsModel> ItemSource
        {
            get { return _ItemSource; }
            set
            {
                _ItemSource = value;
                this.RaisePropertyChanged(r => r.ItemSource);

            }
        }

        public ICommand DeleteItemCom { get; private set; }

        public ICommand AddItemCom { get; private set; }

        public ICommand SubmitCom { get; private set; }

        public ICommand EnterCom { get; private set; }

        public ICommand AddToContentCom { get; private set; }

        public CustomReviewsVM(Action<string> ac)
        {
            CustomReviewsAction = ac;
            DeleteItemCom = new Quanevel.Common.Utility.Commands.DelegateCommand<CustomReviewsModel>(OnDeleteItemCom);
            AddItemCom = new Quanevel.Common.Utility.Commands.DelegateCommand<CustomReviewsModel>(OnAddItemCom);
            EnterCom = new Quanevel.Common.Utility.Commands.DelegateCommand<CustomReviewsModel>(OnEnterCom);
            SubmitCom = new Quanevel.Common.Utility.Commands.DelegateCommand<CustomReviewsModel>(OnSubmitCom);
            AddToContentCom = new Quanevel.Common.Utility.Commands.DelegateCommand<CustomReviewsModel>(OnAddToContentCom);
        }

        private void OnAddToContentCom(CustomReviewsModel item)
        {
            // Only rows in Nomal mode forward their text; rows being edited or added are ignored.
            if (item.CustomReviewsType == CustomReviewsType.Nomal)
            {
                if (CustomReviewsAction != null) CustomReviewsAction(item.ReviewsShowTxt);
            }
        }

        private void OnDeleteItemCom(CustomReviewsModel item)
        {
            
                // Rows outside the collection are ignored. The row stays disabled while
                // DeleteNotes runs and is re-enabled on completion whatever the outcome; it is
                // removed only when the server returns true, and otherwise an error prompt
                // appears.
                if (ItemSource.Contains(item))
                {
                    item.IsEnable = false;
                    Quanevel.Common.Utility.AsyncHelper.DoAsync<bool>(() =>

                        HomeworkManager.Instance.DeleteNotes(item.ReviewsId),
                        e =>
                        {
                            item.IsEnable = true;
                            var result = e.Result;
                            if (result)
                            {
                                ItemSource.Remove(item);
                            }
                            else
                            {
                                Quanevel.Common.Controls.Msg.ShowPrompt("删除自定义评价失败", Quanevel.Common.Controls.Windows.PromptEnum.Error);
                            }
                        });
                }
        }

        private void OnAddItemCom(CustomReviewsModel item)
        {
            if (item != null)
            {
                // Switches the row to Edit mode; a null parameter does nothing.
                item.CustomReviewsType = CustomReviewsType.Edit;
            }
        }

        private void OnEnterCom(CustomReviewsModel item)
        {
            // Only disables the row; nothing in this command re-enables it.
            item.IsEnable = false;
        }

        private void OnSubmitCom(CustomReviewsModel item)
        {
            //点击添加按钮
            item.IsEnable = false;
            // Null or whitespace-only text resets the row to Add mode with an empty box.
            if ((item.ReviewsEditTxt ?? "").Trim().Count() < 1)
            {
                item.IsEnable = true;
                item.ReviewsEditTxt = "";
                item.CustomReviewsType = CustomReviewsType.Add;
            }
            else if ((item.ReviewsEditTxt ?? "").Count() > 60)
            {
                // Text longer than 60 characters, counted before trimming, is not sent: the row is
                // re-enabled and, after a 200 ms pause on a worker thread, the edit popup opens
                // through the UI dispatcher.
                item.IsEnable = true;
                Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(200);
                        System.Windows.Application.Current.Dispatcher.Invoke(
                            new Action(() =>
                                {
                                    item.IsEditPopupOpend = true;
                                }));
                    });
            }
            else
            {
                // Otherwise the trimmed text is inserted; the second argument is the current row
                // count plus 30, so 5 rows give "35".
                Quanevel.Common.Utility.AsyncHelper.DoAsync<string>(() =>

                    HomeworkManager.Instance.InsertNotes("1",
                        (this.ItemSource.Count + 30).ToString(),
                        "1",
                        item.ReviewsEditTxt.Trim()),
                    e =>
                    {
                        item.IsEnable = true;
                        // A non-null result is the new note's id. A Nomal row carrying it goes to
                        // the top, and the input row returns to Add mode with its text cleared.
                        if (e.Result != null)
                        {
                            item.CustomReviewsType = CustomReviewsType.Add;
                            // The displayed text is the untrimmed input, while the server received
                            // the trimmed text.
                            this.ItemSource.Insert(0,
                                new CustomReviewsModel()
                                {
                                    IsTempleTxt = false,
                                    ReviewsType = "1",
                                    ReviewsShowTxt = item.ReviewsEditTxt,
                                    ReviewsId = e.Result,
                                    CustomReviewsType = CustomReviewsType.Nomal
                                });
                            item.ReviewsEditTxt = "";
                        }
                        else
                        {
                            Quanevel.Common.Controls.Msg.ShowPrompt("添加自定义评价失败", Quanevel.Common.Controls.Windows.PromptEnum.Error);
                        }
                    });
            }



        }
    }
}
