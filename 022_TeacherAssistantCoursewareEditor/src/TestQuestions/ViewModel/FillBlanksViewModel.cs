/*
 * Backs a fill-in-the-blanks question view. It holds the FillBlanks model and exposes commands
 * that the view binds, with the control each command acts on passed as its parameter. The answer
 * commands hand off to a RichTextBoxEx, asking it to reveal or clear its answers, while the
 * interpretation commands only change the visibility of the Grid they receive. A newly created
 * model gets its defaults from InitDefaultMode, but a model passed to the constructor is used as
 * it is.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows.Ink;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel
{
    public class FillBlanksViewModel
    {
        public FillBlanks Model
        {
            get;
            set;
        }

        
        #region 构造函数
        /// <summary>
        /// Creates a fresh FillBlanks and resets it, so the view starts with an empty title, no
        /// blanks, no interpretation and set fonts.
        /// </summary>
        public FillBlanksViewModel()
        {
            Model = new FillBlanks();
            InitDefaultMode(Model);
        }

        /// <summary>
        /// Takes an existing model unchanged; InitDefaultMode is not applied, so its loaded title,
        /// blanks and fonts stay as they are.
        /// </summary>
        public FillBlanksViewModel(FillBlanks model)
        {
            Model = model;
        }
        #endregion
        
        #region 评论点击命令
        /// <summary>
        /// Each read of the property builds a new command instance; the parameter is the rich text
        /// box whose answers are revealed.
        /// </summary>
        public DelegateCommand<RichTextBoxEx> CommentButtonCommand
        {
            get
            {
                return new DelegateCommand<RichTextBoxEx>(rtb =>
                {
                    rtb.ShowAnswer();
                });
            }
        }
        #endregion

        #region 重做点击命令
        /// <summary>
        /// The rich text box passed in clears its filled-in answers, letting the question be
        /// answered again.
        /// </summary>
        public DelegateCommand<RichTextBoxEx> RepeatButtonCommand
        {
            get
            {
                return new DelegateCommand<RichTextBoxEx>(rtb =>
                {
                    rtb.ClearAnswer();
                });
            }
        }
        #endregion

        #region 解释显示点击命令
        public DelegateCommand<Grid> InterpretationShowButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>(grid =>
                {
                    grid.Visibility = Visibility.Visible;
                });
            }
        }
        #endregion

        #region 解释编辑点击命令
        /// <summary>
        /// Acts the same as the show command: the Grid passed in becomes visible.
        /// </summary>
        public DelegateCommand<Grid> InterpretationEditButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>(grid =>
                {
                    grid.Visibility = Visibility.Visible;
                });
            }
        }
        #endregion

        #region 解释关闭点击命令
        public DelegateCommand<Grid> InterpretationCloseButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>(grid =>
                {
                    // Uses Hidden rather than Collapsed, so the grid keeps its layout space while
                    // invisible.
                    grid.Visibility = Visibility.Hidden;
                });
            }
        }
        #endregion

        #region 初始化默认设置


        /// <summary>
        /// Resets the given question to text-only title mode with an empty title, an empty blank
        /// list and no interpretation, then sets title and interpretation fonts at sizes 20 and 30
        /// in black.
        /// </summary>
        public void InitDefaultMode(FillBlanks question)
        {
            question.DisplayMode = FillBlanksDisplayMode.TitleWithOnlyText;
            question.Title = "";
            question.Blanks = new ObservableCollection<Blank>();
            question.HasInterpretation = false;
            question.Interpretation = "";

            question.TitleAttribute = new FontAttribute() { FontType = "黑体", FontSize = 20, FontColor = Colors.Black };
            question.InterpretationAttribute = new FontAttribute() { FontType = "宋体", FontSize = 30, FontColor = Colors.Black };
        }
        #endregion

    }
}
