/*
 * Swaps the texts of two clicked buttons whose texts begin with the same character, then unchecks
 * both. Clicks reach the swap logic through SwapButtonClickCommand, and answerBtnList keeps the
 * pending buttons between clicks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel
{
    public class LineItemAnswerManager
    {
        /// <summary>
        /// Between clicks this holds at most one pending button; it reaches two only inside
        /// AddAnswerBtn.
        /// </summary>
        private List<RadioImageTextButton> answerBtnList = new List<RadioImageTextButton>();

        public DelegateCommand<RadioImageTextButton> SwapButtonClickCommand
        {
            get
            {
                // A new command is built on every get, and each execution passes its button to
                // AddAnswerBtn.
                return new DelegateCommand<RadioImageTextButton>((btn) =>
                {
                    AddAnswerBtn(btn);
                });
            }
        }

        public DelegateCommand<RadioImageTextButton> LoadedButtonCommand
        {
            get
            {
                return new DelegateCommand<RadioImageTextButton>((btn) =>
                {
                });
            }
        }

        private void AddAnswerBtn(RadioImageTextButton btn)
        {
            answerBtnList.Add(btn);
            if (answerBtnList.Count == 2)
            {
                String answerA = answerBtnList[0].Text;
                String answerB = answerBtnList[1].Text;
                // Only the first characters are compared, so "A1" and "A2" match and their texts
                // swap.
                if (answerA.Substring(0,1)==answerB.Substring(0,1))
                {
                    answerBtnList[0].Text = answerB;
                    answerBtnList[1].Text = answerA;
                    answerBtnList[0].IsChecked = false;
                    answerBtnList[1].IsChecked = false;
                    // Clearing the list starts a fresh pair.
                    answerBtnList.Clear();
                }
                else
                {
                    // On a mismatch the older button is dropped, so the latest click becomes the
                    // first of the next pair.
                    answerBtnList.RemoveAt(0);
                }
            }
        }

    }
}
