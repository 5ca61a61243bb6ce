/*
 * Hosts a Chinese-subject tools panel over a ChineseToolsViewModel built from the courseware. The
 * constructor picks the list's item template from the current page's designer item type, hands the
 * grade and volume combo boxes and the search box to the view model, and preselects grade and
 * volume. On Loaded, selection handlers are attached. On the list's first Loaded, the ScrollViewer
 * in its template is hooked up. Scrolling to the bottom then requests the next page through
 * SearchData. A flag set around a deferred layout pass makes scroll events during that pass do
 * nothing.
 */
using System;
using TeacherAssistant.CoursewareEditor.ViewModel.SubjectTools;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Data;

namespace TeacherAssistant.CoursewareEditor.SubjectTools.Chinese
{
    /// <summary>
    /// ChineseSubjectToolsControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseSubjectToolsControl : UserControl
    {
        /// <summary>
        /// Shared view model; the constructor gives it direct references to this control and its
        /// combo boxes, so it can read and change them itself.
        /// </summary>
        private ChineseToolsViewModel ctvm;
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Loaded can fire more than once, so this makes the scroll hook be attached only a single
        /// time.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Set to 1 only while the idle-priority UpdateLayout runs, so scroll events raised by that
        /// layout pass do not load another page.
        /// </summary>
        private int ifRemoveTag = 0;
        public ChineseSubjectToolsControl(Courseware course)
        {
            ctvm = new ChineseToolsViewModel(course);
            InitializeComponent();

            // Other item types keep whatever template the XAML gives the list.
            switch (course.CurrentPage.DesingerCanvas.designerItemType)
            {
                case DesignerItemType.ChineseText:
                case DesignerItemType.ChineseAuthor:
                    this.lstView.ItemTemplate = this.FindResource("ReadingData") as DataTemplate;
                    
                    break;
                case DesignerItemType.ChineseFamousPerson:
                    this.lstView.ItemTemplate = this.FindResource("FamousPersonData") as DataTemplate;
                   
                    break;
                case DesignerItemType.AssistanceTools:
                    this.lstView.ItemTemplate = this.FindResource("AssistanceTool") as DataTemplate;
                   
                    break;

            }

            ctvm.subjectcontrol = this;
            this.DataContext = ctvm;

            ctvm.cmbGrade = this.cmbGrade;
            ctvm.cmbVersion = this.cmbVolume;
            ctvm.txtSearch = this.txtSearch;
            // Order matters: the grade is selected first, GetVersion fills the volume options for
            // it, and only then can VersionType be selected in cmbVolume.
            this.cmbGrade.SelectedValue = course.Gridid;
            ctvm.GetVersion(this.cmbGrade.SelectedValue.ToString());
            this.cmbVolume.SelectedValue = course.VersionType;
            // The selection handlers are subscribed here rather than in the constructor.
            this.Loaded += ChineseSubjectToolsControl_Loaded;
        }
        void ChineseSubjectToolsControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription when Loaded fires again.
            cmbGrade.SelectionChanged -= cmbGrade_SelectionChanged;
            cmbGrade.SelectionChanged += cmbGrade_SelectionChanged;

            cmbVolume.SelectionChanged -= cmbVolume_SelectionChanged;
            cmbVolume.SelectionChanged += cmbVolume_SelectionChanged;

            this.lstView.Loaded -= lstView_Loaded;
            this.lstView.Loaded += lstView_Loaded;
        }
        void lstView_Loaded(object sender, RoutedEventArgs e)
        {
            if (isFirstLoad)
            {
                isFirstLoad = false;
                ListBox lb = sender as ListBox;
                // "Sv" is the name of the ScrollViewer part inside the ListBox template.
                this.scrollViewer = (lb.Template.FindName("Sv", lb) as ScrollViewer);

                Binding binding = new Binding("VerticalOffset");
                binding.Source = this.scrollViewer;
                this.scrollViewer.ScrollChanged += scrollViewer_ScrollChanged;
            }
        }

        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
         
            if (cmbGrade.SelectedValue == null || cmbVolume.SelectedValue == null)
            {
                return;
            }
            // Loads only at the bottom of a list that really scrolls: for example, with
            // ScrollableHeight 400 and VerticalOffset 400 it loads, but a list with nothing to
            // scroll (0, 0) does not.
            if (scrollViewer.ScrollableHeight <= scrollViewer.VerticalOffset && scrollViewer.ScrollableHeight != 0 && scrollViewer.VerticalOffset != 0)
            {

                if (ifRemoveTag == 0)
                {
                    try
                    {
                        ctvm.CurrentPageIndex++; ;
                        this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.ctvm.RefreshVisible = Visibility.Visible;
                            }));
                        // Pumps the dispatcher so the queued Visible indicator can render before
                        // SearchData runs on the UI thread.
                        WpfApplication.DoEvents();
                        // Marks this search as one started by scrolling.
                        ctvm.IsScroll = true;
                        ctvm.SearchData(cmbGrade.SelectedValue.ToString(), cmbVolume.SelectedValue.ToString(), txtSearch.Text);
                        this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.ctvm.RefreshVisible = Visibility.Collapsed;
                            }));
                    }
                    catch (Exception ex)
                    {
                        ctvm.CurrentPageIndex--;
                        this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.ctvm.RefreshVisible = Visibility.Collapsed;
                            }));
                    }
                }
                else
                {
                    // A layout pass is in progress, so nothing is loaded and nothing more is
                    // queued.
                    return;
                }
                // The layout pass is queued at ApplicationIdle, after the new items are handled;
                // its own scroll events see ifRemoveTag as 1.
                Action action = new Action(() =>
                {
                    ifRemoveTag = 1;
                    this.UpdateLayout();
                    ifRemoveTag = 0;
                });
                this.Dispatcher.BeginInvoke(action, DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Uses the same bottom-of-list paging logic as scrollViewer_ScrollChanged, behind a
        /// dependency-property-changed callback signature.
        /// </summary>
        public void OnScrollChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
           
                if (cmbGrade.SelectedValue == null || cmbVolume.SelectedValue == null)
                {
                    return;
                }
                if (scrollViewer.ScrollableHeight <= scrollViewer.VerticalOffset && scrollViewer.ScrollableHeight != 0 && scrollViewer.VerticalOffset != 0)
                {
                   
                    if (ifRemoveTag == 0)
                    {
                        try
                        {
                            ctvm.CurrentPageIndex++; ;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.ctvm.RefreshVisible = Visibility.Visible;
                                }));
                            WpfApplication.DoEvents();
                            ctvm.IsScroll = true;
                            ctvm.SearchData(cmbGrade.SelectedValue.ToString(), cmbVolume.SelectedValue.ToString(), txtSearch.Text);
                            this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.ctvm.RefreshVisible = Visibility.Collapsed;
                                }));
                        }
                        catch (Exception ex)
                        {
                            ctvm.CurrentPageIndex--;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.ctvm.RefreshVisible = Visibility.Collapsed;
                                }));
                        }
                    }
                    else
                    {
                        return;
                    }
                    Action action = new Action(() =>
                    {
                        ifRemoveTag = 1;
                        this.UpdateLayout();
                        ifRemoveTag = 0;
                    });
                    this.Dispatcher.BeginInvoke(action, DispatcherPriority.ApplicationIdle);
                }
        }

        private void cmbVolume_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (this.ctvm != null)
            {
                // SelectedValue is null when the volume list has no selection, for example right
                // after its options change, so InitAllData runs only for a real volume.
                if (cmbVolume.SelectedValue != null)
                {
                    ctvm.InitAllData();
                }
            }
        }

        private void cmbGrade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ctvm != null)
            {
                // Refreshes the volume options for the newly chosen grade, which in turn can
                // change the volume selection.
                ctvm.GetVersion(cmbGrade.SelectedValue.ToString());
            }

        }

        private void txtSearch_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed % and _ never reach the search text; these are the wildcard characters of SQL
            // LIKE patterns. PreviewTextInput does not see pasted text.
            if (e.Text == "%" || e.Text == "_")
            {
                e.Handled = true;
            }
        }
    }
}
