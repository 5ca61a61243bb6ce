/*
 * A WPF user control for one cloze (fill-in-the-blank) item, which keeps its selection, id and
 * edit-mode flags as dependency properties. Setting IsSelected pushes highlight colours into the
 * DataContext, but only when that DataContext is a ClozeTestControlViewModel. The tooltip handler
 * shows a shared ClozeToolTip bound to the same data context unless the view model is in the Edit
 * state. Switching IsEditedMode on replaces the tooltip with an empty TextBlock.
 */
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// 填空项ui
    /// </summary>
    public partial class ClozeTestControl : UserControl
    {
        /// <summary>
        /// Created once per control and reused each time the tooltip opens.
        /// </summary>
        [XmlIgnore]
        ClozeToolTip tip = new ClozeToolTip();

        public ClozeTestControl()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// WPF bindings and styles set the dependency property directly without calling this
        /// setter, so the colour update runs only when code assigns IsSelected through this
        /// property.
        /// </summary>
        public bool IsSelected
        {
            #region Get&Set

            get { return (bool)GetValue(IsSelectedProperty); }

            set
            {
                // Returning early on an unchanged value avoids setting the view model colours
                // again.
                if (IsSelected == value)
                {
                    return;
                }
                SetValue(IsSelectedProperty, value);
                ClozeTestControlViewModel ViewModel = this.DataContext as ClozeTestControlViewModel;
                if (ViewModel != null)
                {
                    // This reads back the value just stored, because no coercion is registered for
                    // it.
                    if (IsSelected)
                    {
                        ViewModel.SelectBorderColor = Colors.DarkGray;
                        // A selected item gets a dark grey border and a light blue (173, 214, 255)
                        // background, and the else branch restores the unselected look.
                        ViewModel.SelectBackColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(173, 214, 255));
                    }
                    else
                    {
                        ViewModel.SelectBorderColor = Colors.Transparent;
                        ViewModel.SelectBackColor = new SolidColorBrush(Colors.White);
                    }
                }
            }

            #endregion
        }
        /// <summary>
        /// 填空项id
        /// </summary>
        public string ClozeControlId
        {
            #region Get&Set

            get { return (string)GetValue(ClozeTestIdProperty); }
            set { SetValue(ClozeTestIdProperty, value); }

            #endregion
        }
        public static readonly DependencyProperty IsSelectedProperty=DependencyProperty.Register("IsSelected",typeof(bool),typeof(ClozeTestControl),new FrameworkPropertyMetadata(false));
        /// <summary>
        /// No metadata is given, so the id defaults to null.
        /// </summary>
        public static readonly DependencyProperty ClozeTestIdProperty=DependencyProperty.Register("ClozeControlId",typeof(string),typeof(ClozeTestControl));
        private void UserControl_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            ClozeTestControlViewModel ViewModel = this.DataContext as ClozeTestControlViewModel;
            // Outside the Edit state the shared tip becomes the tooltip content, and in Edit,
            // marking the event handled stops the tooltip from opening.
            if (ViewModel.ClozeIndexState != TeachingTemplateEnum.GalleryState.Edit)
            {
                tip.DataContext = this.DataContext;
                this.ToolTip = tip;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 填空项是否处于编辑模式
        /// </summary>
        public bool IsEditedMode
        {
            #region Get&Set

            get { return (bool)GetValue(IsEditedModeProperty); }
            set 
            {
                SetValue(IsEditedModeProperty, value);
                if (value)
                {
                    // Turning the mode off leaves this empty tooltip in place until the opening
                    // handler assigns the shared tip again.
                    ToolTip = new TextBlock();
                }
            }

            #endregion
        }
        /// <summary>
        /// Defaults to true, so a new control starts in edit mode.
        /// </summary>
        public static readonly DependencyProperty IsEditedModeProperty=DependencyProperty.Register("IsEditedMode",typeof(bool),typeof(ClozeTestControl),new FrameworkPropertyMetadata(true));
    }
}
