/*
 * Lets a marker annotate one answer-sheet paper, flag it as typical or excellent, submit it, and
 * move on to another unmarked paper. GetPaperAsync loads a paper into the MarkService attached
 * Paper property. The OnPropertyChanged override reacts to that change: it syncs the flags, shows
 * or hides the answer window, hands the paper to brushNote, and, when no paper arrived, starts a
 * search for the next one. Toolbar commands forward to brushNote's annotation modes. Submit,
 * Review and Switch arrive as routed commands bound once per class. Review mode keeps the paper
 * being marked in PreviousPaper so that Exit can restore it.
 */
using MireRa.Windows.Controls;
using MireRa.Windows.Input;
using MireRa.Windows.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TeacherAssistant.Marking.Extensions;
using TeacherAssistant.Marking.Model;
using TeacherAssistant.Marking.Properties;
using TeacherAssistant.Marking.Services;
using TeacherAssistant.Marking.Windows;
using TeacherAssistant.Marking.Windows.Messaging;

namespace TeacherAssistant.Marking.View
{
    internal sealed partial class MarkPage : PageBase
    {
        #region Properties

        /// <summary>
        /// examType and byPerson are fixed at construction and passed to every
        /// MarkingService.GetPaperAsync call, both when loading a paper and when probing candidates
        /// in GetNext.
        /// </summary>
        private readonly ExamType examType;
        private readonly bool byPerson;
        private bool _isReviewing;
        private bool _isSwitching;
        private bool isTypical;
        private bool isExcellent;
        /// <summary>
        /// ID of a sheet that GetNext has already confirmed loads; OnNext consumes and clears it,
        /// and empty means nothing is cached.
        /// </summary>
        private string NextID;
        private bool _canNext;
        private MainWindow mainWindow;

        public bool IsReviewing
        {
            get => _isReviewing;
            private set
            {
                if (_isReviewing == value)
                    return;
                _isReviewing = value;
                OnPropertyChanged(nameof(IsReviewing));
            }
        }

        public bool IsSwitching
        {
            get => _isSwitching;
            private set
            {
                if (_isSwitching == value)
                    return;
                _isSwitching = value;
                OnPropertyChanged(nameof(IsSwitching));
            }
        }

        /// <summary>
        /// IsTypical and IsExcellent exclude each other. For example, with IsExcellent true,
        /// setting IsTypical true makes its setter set IsExcellent false, which writes
        /// IsExcellentTemp false; the equality guards stop the recursion. Only the paper's
        /// IsTypicalTemp is written here, and the paper's own IsTypical stays as loaded.
        /// </summary>
        public bool IsTypical
        {
            get => isTypical;
            set
            {
                if (isTypical == value)
                    return;
                isTypical = value;
                OnPropertyChanged(nameof(IsTypical));
                if (value)
                    IsExcellent = false;
                MarkService.GetPaper(this).IsTypicalTemp = value;
            }
        }

        /// <summary>
        /// Mirrors IsTypical: true clears IsTypical, and the value lands in the paper's
        /// IsExcellentTemp.
        /// </summary>
        public bool IsExcellent
        {
            get => isExcellent;
            set
            {
                if (isExcellent == value)
                    return;
                isExcellent = value;
                OnPropertyChanged(nameof(IsExcellent));
                if (value)
                    IsTypical = false;
                MarkService.GetPaper(this).IsExcellentTemp = value;
            }
        }

        public bool CanNext
        {
            get => _canNext;
            set
            {
                if (_canNext == value)
                    return;
                _canNext = value;
                OnPropertyChanged(nameof(CanNext));
            }
        }

        #endregion Properties

        /// <summary>
        /// Class-level bindings make every MarkPage instance handle these routed commands. Only
        /// Submit has a CanExecute handler, which enables it only while a paper is loaded.
        /// </summary>
        static MarkPage()
        {
            CommandManager.RegisterClassCommandBinding(typeof(MarkPage), new CommandBinding(MarkService.Submit, OnExecuted, CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MarkPage), new CommandBinding(MarkService.Review, OnExecuted));
            CommandManager.RegisterClassCommandBinding(typeof(MarkPage), new CommandBinding(MarkService.Switch, OnExecuted));
        }

        #region Shape

        /// <summary>
        /// The RelayCommand&lt;bool&gt; commands receive the checked state of the toggle that
        /// raised them, and the handlers use it as isChecked.
        /// </summary>
        public ICommand Raw => new RelayCommand(OnRaw);

        public ICommand Right => new RelayCommand<bool>(OnRight);

        public ICommand Moiety => new RelayCommand<bool>(OnMoiety);

        public ICommand Wrong => new RelayCommand<bool>(OnWrong);

        public ICommand Circle => new RelayCommand<bool>(OnCircle);

        public ICommand Textual => new RelayCommand<bool>(OnTextual);

        public ICommand TextualSelect => new RelayCommand<bool>(OnTextualSelect);

        public ICommand Ink => new RelayCommand<bool>(OnInk);

        public ICommand Erase => new RelayCommand<bool>(OnErase);

        public ICommand Answer => new RelayCommand<bool>(OnAnswer);

        public ICommand SentenceComment => new RelayCommand(OnSentenceComment);

        #endregion Shape

        public ICommand Next => new RelayCommand(OnNext);

        public ICommand Retry => new RelayCommand(OnRetry);

        public ICommand Preference => new RelayCommand(OnPreference);

        /// <summary>
        /// Font sizes indexed by listBoxFont's selected index, so entry i of the list maps to
        /// sizes[i]; with nothing selected GetFontSize uses sizes[1], which is 20.
        /// </summary>
        private int[] sizes = new int[] { 14, 20, 24, 28 };

        /// <summary>
        /// DataContext is the page itself so XAML binds to its commands and properties. Exam type
        /// and byPerson go into fields and into the MarkService attached properties, and brushNote
        /// gets the page, all before the first load. GetPaperAsync is async void, so the
        /// constructor returns before the paper arrives.
        /// </summary>
        public MarkPage(ExamType examType, string title, string sheetID, bool byPerson, bool isReview)
        {
            InitializeComponent();
            WindowTitle = title;
            IsReviewing = isReview;
            this.DataContext = this;
            MarkService.SetExamType(this, this.examType = examType);
            MarkService.SetByPerson(this, this.byPerson = byPerson);
            brushNote.SetMarkPage(this);
            GetPaperAsync(sheetID);
        }

        #region 批改方法
        private void OnRaw()
        {
        }

        /// <summary>
        /// Right, Wrong, Moiety and Circle differ only in the BrushNoteType passed to MarkComm
        /// together with the toggle state.
        /// </summary>
        private void OnRight(bool isChecked)
        {
            brushNote.MarkComm(isChecked, BrushNoteType.Correct);
        }

        private void OnWrong(bool isChecked)
        {
            brushNote.MarkComm(isChecked, BrushNoteType.Erro);
        }

        private void OnMoiety(bool isChecked)
        {
            brushNote.MarkComm(isChecked, BrushNoteType.HalfCorrect);
        }

        private void OnCircle(bool isChecked)
        {
            brushNote.MarkComm(isChecked, BrushNoteType.Circle);
        }

        private void OnTextual(bool isChecked)
        {
            brushNote.TextComm(isChecked);
        }

        /// <summary>
        /// Opening the phrase popup unchecks erase and resets the selection to -1, so choosing the
        /// same phrase as last time still raises SelectionChanged.
        /// </summary>
        private void OnTextualSelect(bool isChecked)
        {
            eraseBtn.IsChecked = false;
            textPopup.IsOpen = true;
            listBoxText.SelectedIndex = -1;
        }

        private void listBoxText_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The guard skips the -1 reset made by OnTextualSelect. The chosen item's content is
            // inserted as text at the current font size.
            if (listBoxText.SelectedIndex >= 0)
            {
                textPopup.IsOpen = false;
                string text = (listBoxText.SelectedItem as System.Windows.Controls.ListBoxItem).Content.ToString();
                brushNote.TextSelectComm(text, GetFontSize());
            }
        }

        private void OnInk(bool isChecked)
        {
            brushNote.PenComm(isChecked);
        }

        private void OnErase(bool isChecked)
        {
            // Erasing forces listBox1 to its first entry. index is SelectedIndex + 1, and any
            // value other than 1 is reset. For example, SelectedIndex 1 gives index 2, which
            // becomes 1. Setting SelectedIndex to 0 also fires listBox1_SelectionChanged, which
            // calls RevokedComm(1) before this call does.
            if (isChecked)
            {
                int index = listBox1.SelectedIndex + 1;
                if (index != 1)
                {
                    index = 1;
                    listBox1.SelectedIndex = 0;
                }
                brushNote.RevokedComm(index);
                eraseBtn.IsChecked = true;
            }
            else
            {
                // Unchecking erase hands brushNote back through ResetBrushNoteType.
                brushNote.ResetBrushNoteType();
            }
        }

        private void listBoxFont_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (listBoxFont.SelectedIndex >= 0)
            {
                brushNote.SetFontSize(GetFontSize());
            }
        }

        /// <summary>
        /// Checks the text button, switches brushNote to Text, and selects the matching size entry;
        /// a size not in the table falls back to index 0 (14). For example, 24 selects index 2.
        /// Changing the selection fires listBoxFont_SelectionChanged, which pushes the size back
        /// into brushNote.
        /// </summary>
        public void SetFontSize(int size)
        {
            textBtn.IsChecked = true;
            brushNote.BrushNoteType = BrushNoteType.Text;
            var index = Array.IndexOf(sizes, size);
            if (index < 0)
                index = 0;
            listBoxFont.SelectedIndex = index;
        }

        public int GetFontSize()
        {
            if (listBoxFont.SelectedIndex < 0)
                return sizes[1];
            return sizes[listBoxFont.SelectedIndex];
        }

        /// <summary>
        /// Index 0 calls RevokedComm(1); any other index, including -1 after a cleared selection,
        /// unchecks erase and calls RevokedComm(3).
        /// </summary>
        private void listBox1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (listBox1.SelectedIndex == 0)
            {
                brushNote.RevokedComm(1);
            }
            else
            {
                eraseBtn.IsChecked = false;
                brushNote.RevokedComm(3);
            }
        }

        /// <summary>
        /// Resolved through the static MainWindow.AnswerView on every access.
        /// </summary>
        private AnswerWindow answerView => MainWindow.AnswerView;

        /// <summary>
        /// Places the answer window at the top right of the brushNote area, caching the main window
        /// on first use. When maximized, Top is 53 in full screen and 93 otherwise, and Left starts
        /// at 0. Otherwise both follow the main window's position. Example: Left 100, brushNote
        /// 1200 wide, answer window 300 wide gives 100 + 1200 - 300 - 23 = 977.
        /// </summary>
        public void SetLocation()
        {
            if (mainWindow == null)
            {
                mainWindow = Application.Current.MainWindow as MainWindow;
            }
            answerView.WindowStartupLocation = WindowStartupLocation.Manual;
            var left = 0.0;
            if (mainWindow.WindowState == WindowState.Maximized)
            {
                answerView.Top = mainWindow.IsFullScreen ? 53 : 93;
            }
            else
            {
                answerView.Top = mainWindow.Top + 93;
                left = mainWindow.Left;
            }
            answerView.Left = left + brushNote.ActualWidth - answerView.ActualWidth - 23;
        }

        /// <summary>
        /// Toggles the comment panel; opening it reloads the sentence comment and detail from
        /// brushNote and recomputes the margin so the panel clears the scoring panel.
        /// </summary>
        private void OnSentenceComment()
        {
            if (commentView.Visibility == Visibility.Visible)
            {
                commentView.Visibility = Visibility.Collapsed;
            }
            else
            {
                commentView.Visibility = Visibility.Visible;
                commentView.Comment = brushNote.SententComment;
                commentView.Detail = brushNote.SententDetail;
                SetCommentViewMargin();
            }
        }
        private async void OnNext()
        {
            // A prefetched NextID is used once. A search runs only when none is cached.
            if (string.IsNullOrEmpty(NextID))
                await GetNext();
            var id = NextID;
            // Cleared before loading so the same ID is not reused by a later Next.
            NextID = "";
            GetPaperAsync(id);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == MarkService.PaperProperty)
            {
                if (e.NewValue is Paper p)
                {
                    IsTypical = p.IsTypical;
                    IsExcellent = p.IsExcellent;
                    p.IsTypicalTemp = p.IsTypical;
                    p.IsExcellentTemp = p.IsExcellent;
                    var content = p.AnswerSheetItem.Content;
                    var analysis = p.AnswerSheetItem.Analysis;
                    // The answer window opens with the new paper's content and analysis only while
                    // the shared expanded flag is set; otherwise it is hidden.
                    if (AnswerWindow.IsExpandedStatic)
                    {
                        OpenAnswerView(content, analysis);
                    }
                    else
                    {
                        answerView.HideWindow(true);
                    }
                }
                else
                {
                    answerView.HideWindow(true);
                    // Not awaited: when the load produced no paper, the search runs in the
                    // background and later updates NextID and CanNext.
                    GetNext();
                }
                // brushNote receives the new value even when it is null.
                brushNote.SetCurrentPaper(e.NewValue as Paper);
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Clears the cached state, then builds candidate IDs only when not reviewing. By person,
        /// it takes the incomplete examinees of the first class from GetClassesAsync that has any.
        /// Otherwise it takes all incomplete examinations. Candidates are probed in order with
        /// GetPaperAsync, and the first one returning a successful, non-null paper wins. The probed
        /// data is discarded, and OnNext loads that ID again. In review mode the list stays empty,
        /// so CanNext ends false.
        /// </summary>
        private async Task GetNext()
        {
            CanNext = false;
            NextID = "";
            var listID = new List<string>();
            if (!MarkService.GetIsReviewable(this))
            {
                if (MarkService.GetByPerson(this))
                {
                    var response = await MarkingService.GetClassesAsync(App.Argument.PlatformCode, App.Argument.ExamID, 2);
                    if (response.IsSuccess)
                    {
                        var cls = response.Data.FirstOrDefault(item => item.Examinees.Any(a => !a.IsCompleted));
                        if (cls != null)
                        {
                            listID = cls.Examinees.Where(item => !item.IsCompleted).Select(a => a.ID).ToList();
                        }
                    }
                }
                else
                {
                    var response = await MarkingService.GetExaminationsAsync();
                    if (response.IsSuccess)
                    {
                        listID = response.Data.Where(item => !item.IsCompleted).Select(a => a.ID).ToList();
                    }
                }
            }
            foreach (var id in listID)
            {
                var response = await MarkingService.GetPaperAsync(examType, id, byPerson);
                if (response.IsSuccess && response.Data != null)
                {
                    NextID = id;
                    break;
                }
            }
            CanNext = !string.IsNullOrEmpty(NextID);
        }

        /// <summary>
        /// The right margin is 270 when the scoring panel is expanded and 30 otherwise.
        /// </summary>
        public void SetCommentViewMargin()
        {
            if (scoringView.IsExpanded)
            {
                commentView.Margin = new Thickness(0, 0, 270, 0);
            }
            else
            {
                commentView.Margin = new Thickness(0, 0, 30, 0);
            }
        }
        /// <summary>
        /// The bool argument is ignored, and the margin is recomputed from scoringView.IsExpanded.
        /// </summary>
        private void scoringView_ExpandEvent(bool obj)
        {
            SetCommentViewMargin();
        }

        /// <summary>
        /// Reloads the sheet ID that GetPaperAsync stored, including after a failed load.
        /// </summary>
        private void OnRetry()
        {
            GetPaperAsync(MarkService.GetSheetID(this));
        }

        private void OnPreference()
        {
            PreferenceDialog.ShowDialog(Window.GetWindow(this));
        }

        private async void GetPaperAsync(string sheetID)
        {
            // Stored before the request so Retry and Submit reuse this ID even if the load fails.
            MarkService.SetSheetID(this, sheetID);
            using (LoadIndicator(true))
            {
                var response = await MarkingService.GetPaperAsync(examType, sheetID, byPerson);
                if (response.IsSuccess)
                {
                    MarkService.SetPaper(this, response.Data);
                }
                else
                {
                    // Setting null routes through OnPropertyChanged, which hides the answer window
                    // and starts GetNext; the indicator is disposed on both paths.
                    MarkService.SetPaper(this, null);
                    Status = PageStatus.Failed;
                    Console.WriteLine(response.Desc);
                }
            }
        }

        private void OnSubmit()
        {
            // brushNote completes its work before the submission path branches.
            brushNote.InvokeComplete();
            if (MarkService.GetIsReviewable(this))
            {
                // In review mode, unless the reminder was turned off, any dialog result other than
                // true exits review instead of sending.
                if (!Settings.Default.DontRemindAgain)
                {
                    var result = new ReviewDialog(Window.GetWindow(this)).ShowDialog();
                    if (!(result == true))
                    {
                        // Executing Review with this page as target routes back to
                        // OnReview("Exit").
                        MarkService.Review.Execute("Exit", this);
                        return;
                    }
                }
                Messenger.Default.Send(MarkService.GetPaper(this), Tokens.Resubmitted);
            }
            else
            {
                // Outside review, submitting reloads the sheet ID that was last loaded.
                GetPaperAsync(MarkService.GetSheetID(this));
            }
        }

        /// <summary>
        /// With a Paper, the first entry into review saves the paper being marked as PreviousPaper;
        /// later entries keep the original saved paper. The page then shows the object returned by
        /// BeginEdit(paper, false), and CancelEdit is called on whichever paper was shown before.
        /// "Exit" restores and clears PreviousPaper. Any other parameter only toggles IsReviewing.
        /// </summary>
        private void OnReview(object parameter)
        {
            if (parameter is Paper paper)
            {
                var target = MarkService.GetPaper(this);
                if (!MarkService.GetIsReviewable(this))
                {
                    MarkService.SetIsReviewable(this, true);
                    MarkService.SetPreviousPaper(this, target);
                }
                MarkService.SetPaper(this, IEditableObjectExtensions.BeginEdit(paper, false));
                if (target != null)
                {
                    target.CancelEdit();
                }
            }
            else if (parameter as string == "Exit")
            {
                answerView.HideWindow(true);
                IsReviewing = false;
                if (MarkService.GetIsReviewable(this))
                {
                    MarkService.SetIsReviewable(this, false);
                    MarkService.SetPaper(this, MarkService.GetPreviousPaper(this));
                    MarkService.SetPreviousPaper(this, null);
                }
            }
            else
            {
                IsReviewing = !IsReviewing;
            }
        }

        /// <summary>
        /// Choosing an examination or examinee leaves review first, so PreviousPaper is restored
        /// and cleared before the chosen ID starts loading. Any other parameter toggles
        /// IsSwitching.
        /// </summary>
        private void OnSwitch(object parameter)
        {
            if (parameter is Examination exam)
            {
                OnReview("Exit");
                GetPaperAsync(exam.ID);
                IsSwitching = false;
            }
            else if (parameter is Examinee examinee)
            {
                OnReview("Exit");
                GetPaperAsync(examinee.ID);
                IsSwitching = false;
            }
            else
            {
                IsSwitching = !IsSwitching;
            }
        }

        /// <summary>
        /// Dispatches on command identity because one class handler serves all three bindings.
        /// </summary>
        private void OnExecuted(ExecutedRoutedEventArgs e)
        {
            ICommand command = e.Command;
            object parameter = e.Parameter;
            if (command == MarkService.Submit)
                OnSubmit();
            else if (command == MarkService.Review)
                OnReview(parameter);
            else if (command == MarkService.Switch)
                OnSwitch(parameter);
        }

        private void CanExecute(CanExecuteRoutedEventArgs e)
        {
            if (e.Command == MarkService.Submit)
            {
                e.CanExecute = MarkService.GetPaper(this) != null;
            }
        }

        /// <summary>
        /// Static handlers required by the class bindings; sender is the MarkPage the routed
        /// command reached.
        /// </summary>
        private static void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ((MarkPage)sender).OnExecuted(e);
        }

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ((MarkPage)sender).CanExecute(e);
        }

        #endregion

        /// <summary>
        /// ShapeTextBox.Flag is true only between pressing and releasing the mouse on the font
        /// list.
        /// </summary>
        private void listBoxFont_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShapeTextBox.Flag = true;
        }

        private void listBoxFont_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShapeTextBox.Flag = false;
        }
    }
}
