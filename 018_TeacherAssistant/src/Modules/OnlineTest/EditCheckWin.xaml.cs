/*
 * A dialog for building a new check or editing an existing one, with an embedded browser. The
 * parameterless constructor opens it in new mode; the PushedCheck constructor opens it in edit
 * mode, binds an EditCheckViewModel and loads the paper once the window is shown. Push and Save
 * pass the title and exercises to caller-supplied delegates: new mode passes the exercise
 * collection, edit mode passes formatted id strings and weights. Each delegate gets a callback
 * that sets DialogResult to true and closes the window. Closing unhooks the browser and display
 * handlers and disposes the browser.
 */
namespace TeacherAssistant.Modules.OnlineTest
{
    using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Models.OnlineTest;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Controls;
using System.Windows.Input;

    /// <summary>
    /// EditCheckWin.xaml 的交互逻辑
    /// </summary>
    public partial class EditCheckWin : ShellWindow
    {
        /// <summary>
        /// Used by Push_Click in new mode with the title and the live exercise collection; the
        /// window closes only if the handler calls the supplied callback.
        /// </summary>
        public Action<string, System.Collections.ObjectModel.ObservableCollection<Exercise>, Action> PushEvent;

        public Action<string, System.Collections.ObjectModel.ObservableCollection<Exercise>, Action> SaveEvent;

        /// <summary>
        /// Used in edit mode with the paper id, a literal 0, the title, "QuestionId:flag" strings
        /// and the weights, both lists in ExerciseList order.
        /// </summary>
        public Action<string, int, string, List<string>, List<int>, Action> Edit_PushEvent;

        public Action<string, int, string, List<string>, List<int>, Action> Edit_SaveEvent;

        public EditCheckViewModel ViewModel;

        /// <summary>
        /// Decides which delegate pair Push and Save use, and whether ViewModel is cleared on
        /// close.
        /// </summary>
        private bool isNewCheck;

        public EditCheckWin()
        {
            isNewCheck = true;
            InitializeComponent();

            browser.LoadEnd += browser_LoadEnd;

            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }


        public EditCheckWin(PushedCheck check)
        {
            this.isNewCheck = false;
            var pid = check.PaperId;
            InitializeComponent();
            ViewModel = new EditCheckViewModel(check);
            ViewModel.Browser = browser;
            this.DataContext = ViewModel;
            // The query waits for Loaded, so the paper loads only after the window and its browser
            // exist.
            this.Loaded += delegate
            {
                ViewModel.QueryData(check.PaperId);
            };
            paperId = pid;
            browser.LoadEnd += browser_LoadEnd;

            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        /// <summary>
        /// The static SystemEvents event is not tied to this window's dispatcher, so the resize is
        /// marshalled through the application dispatcher before it touches the container.
        /// </summary>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {

                this.BrowserContainer.Width = App.Current.MainWindow.Width;

            }));
        }

        /// <summary>
        /// The container's natural size is captured once and then scaled by App.Rate, e.g. 800x600
        /// at a rate of 1.25 becomes 1000x750; later loads reuse the stored base, so scaling never
        /// compounds.
        /// </summary>
        double baseHeight = 0;
        double baseWidth = 0;
        void browser_LoadEnd(object sender, Xilium.CefGlue.WPF.LoadEndEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
    {
        // If the container has not been measured yet, ActualHeight or ActualWidth is 0; the base
        // stays 0 and capture is retried on the next load.
        if (baseHeight == 0 || baseWidth == 0)
        {
            baseHeight = BrowserContainer.ActualHeight;
            baseWidth = BrowserContainer.ActualWidth;
        }
        if (baseHeight != 0 && baseWidth != 0)
        {
            this.BrowserContainer.Width = baseWidth * App.Rate;
            this.BrowserContainer.Height = baseHeight * App.Rate;
        }
    }));
        }

        private string paperId = null;

        private void Push_Click(object sender, RoutedEventArgs e)
        {
            // When offline, only the offline notice is shown and no delegate is called.
            if (App.IsOnline == true)
            {
                if (this.isNewCheck)
                {
                    MessageQueueManage.MessageQueue("STJC-PC024");
                    if (this.PushEvent != null)
                    {
                        this.PushEvent(ViewModel.PushTitle, ViewModel.ExerciseList, () =>
                            {
                                this.DialogResult = true;
                                this.Close();
                            });
                    }
                }
                else
                {
                    {
                        if (this.Edit_PushEvent != null)
                        {
                            List<string> idlist = new List<string>();
                            foreach (var item in ViewModel.ExerciseList)
                            {
                                // The flag is 1 when the exercise came from the check and 0
                                // otherwise, so question q12 from the check becomes "q12:1".
                                string format = item.QuestionId + ":" + (item.IsFromCheck ? "1" : "0");
                                idlist.Add(format);
                            }

                            this.Edit_PushEvent(paperId, 0, ViewModel.PushTitle, idlist, ViewModel.ExerciseList.Select(r => r.Weight).ToList(), () =>
                            {
                                this.DialogResult = true;
                                this.Close();
                            });
                        }
                    }
                }
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as Push_Click but with the save delegates, and no message is queued first.
            if (App.IsOnline == true)
            {
                if (this.isNewCheck)
                {
                    if (this.SaveEvent != null)
                    {
                        this.SaveEvent(ViewModel.PushTitle, ViewModel.ExerciseList, () =>
                        {
                            this.DialogResult = true;
                            this.Close();
                        });
                    }
                }
                else
                {
                    {
                        if (this.Edit_SaveEvent != null)
                        {
                            List<string> idlist = new List<string>();
                            foreach (var item in ViewModel.ExerciseList)
                            {
                                string format = item.QuestionId + ":" + (item.IsFromCheck ? "1" : "0");
                                idlist.Add(format);
                            }

                            this.Edit_SaveEvent(paperId, 0, ViewModel.PushTitle, idlist, ViewModel.ExerciseList.Select(r => r.Weight).ToList(), () =>
                            {
                                this.DialogResult = true;
                                this.Close();
                            });
                        }
                    }
                }
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        /// <summary>
        /// Parses the typed weight and clamps it to 1..100, so "150" becomes 100 and "0" becomes 1.
        /// Non-numeric text such as "abc" makes Parse throw; the catch swallows it and the finally
        /// block writes back the previous weight. Total, remaining and validity notifications are
        /// always raised so the summary stays current.
        /// </summary>
        private void Weight_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            Exercise exercise = box.DataContext as Exercise;
            int w = exercise.Weight;
            try
            {
                w = Int32.Parse(box.Text);
                if (w < 1)
                    w = 1;
                if (w > 100)
                    w = 100;
            }
            catch { }
            finally
            {
                exercise.Weight = w;
                exercise.RaisePropertyChanged(r => r.Weight);
                ViewModel.RaisePropertyChanged(r => r.TotalWeight);
                ViewModel.RaisePropertyChanged(r => r.RemainWeight);
                ViewModel.RaisePropertyChanged(r => r.IsWeightOK);
            }
        }

        private void Weight_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageQueueManage.MessageQueue("STJC-PC020");
        }

        /// <summary>
        /// The static SystemEvents subscription holds a reference to this window, so it is removed
        /// here to let the window be collected; the browser is disposed after its LoadEnd handler
        /// is detached.
        /// </summary>
        private void ShellWindow_Closed(object sender, EventArgs e)
        {
            MessageQueueManage.MessageQueue("STJC-PC026");

            browser.LoadEnd -= browser_LoadEnd;
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            this.browser.Dispose();
            if (isNewCheck == false)
            {
                ViewModel = null;
            }
        }


    }
}
