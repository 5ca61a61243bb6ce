/*
 * Shows a fill-in-the-blank question as a rich text box. Text holds the question as plain text,
 * split on "\n" into one paragraph per line. BlankPosition holds Blank items: each Position is a
 * character index into Text, and each blank appears as an underlined TextBox embedded at that
 * index. Replacing BlankPosition rebuilds the document from the current Text, so Text must be set
 * first. Editing the document works the other way, rewriting Text and refilling BlankPosition.
 * Selection changes publish the caret's Text index in the static CurrentPosition, using the same
 * offset arithmetic as the rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using C = System.Collections.ObjectModel;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    public class RichTextBoxEx : RichTextBox
    {
        /// <summary>
        /// PositionPropertyChangedCallback sets this flag, and only the next selection change
        /// clears it. While it is set, TextChanged does not copy the document back, so the
        /// rebuild's own edits are not read back into Text and BlankPosition.
        /// </summary>
        private bool isPositionChanged = false;
        /// <summary>
        /// Because this is static, it holds the caret index from whichever instance last raised
        /// SelectionChanged; it is never below 0.
        /// </summary>
        public static int CurrentPosition
        {
            get;
            set;
        }

        public RichTextBoxEx()
        {
            this.SelectionChanged += new RoutedEventHandler(RichTextBoxEx_SelectionChanged);
            this.TextChanged += new TextChangedEventHandler(RichTextBoxEx_TextChanged);
            this.Loaded += new RoutedEventHandler(RichTextBoxEx_Loaded);
            this.LostFocus += new RoutedEventHandler(RichTextBoxEx_LostFocus);
        }

        private void RichTextBoxEx_SelectionChanged(object sender, RoutedEventArgs e)
        {
            isPositionChanged = false;
            Paragraph current = this.Selection.Start.Paragraph;
            int index = GetParagraphIndex(current);
            // Subtracting 3*(index+1)-1 removes the opening Paragraph and Run tags of this
            // paragraph and the closing tags of earlier ones, less the one newline per earlier
            // paragraph that Text keeps. Example: with the caret between 'c' and 'd' in "ab\ncd",
            // the offset is 9 in paragraph 1, so 9-5 = 4.
            int position = this.Document.ContentStart.GetOffsetToPosition(this.Selection.Start) - (3*(index+1) -1);

            // The value still counts the units taken by blanks before the caret; GetTextPosition
            // removes them.
            int tempPosition = GetTextPosition(position);
            CurrentPosition = tempPosition < 0 ? 0 : tempPosition;
        }

        private void RichTextBoxEx_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isPositionChanged)
            {
                return;
            }
            // A null or empty block list leaves Text and BlankPosition unchanged.
            if (this.Document.Blocks == null || this.Document.Blocks.Count == 0)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            C.ObservableCollection<Blank> blank = new C.ObservableCollection<Blank>();
            for (int i = 0; i < this.Document.Blocks.Count; i++)
            {

                // Each block is cast to Paragraph. Only Runs add text; an embedded TextBox records
                // a Blank at the current length, so a blank's Position is the index of the
                // character after it.
                InlineCollection inlineCollection = (this.Document.Blocks.ElementAt(i) as Paragraph).Inlines;
                foreach (Inline inline in inlineCollection)
                {
                    if (inline is Run)
                    {
                        sb.Append((inline as Run).Text);
                    }
                    else if (inline is InlineUIContainer && (inline as InlineUIContainer).Child is TextBox)
                    {
                        blank.Add(new Blank { Position = sb.Length, Text = ((inline as InlineUIContainer).Child as TextBox).Text });
                    }
                }

                // A newline ends every paragraph, matching the split used when rebuilding.
                sb.Append("\n");
            }
            // Refilling the existing collection, instead of assigning a new one, does not raise
            // PositionPropertyChangedCallback, so the document is not rebuilt from this edit.
            BlankPosition.Clear();
            foreach (Blank b in blank)
            {
                BlankPosition.Add(b);
            }
            // Drops the newline after the last paragraph; at least one block exists here, so the
            // builder is never empty.
            sb = sb.Remove(sb.Length - 1, 1);
            Text = sb.ToString();
        }

        /// <summary>
        /// Returns the block's zero-based index in Document.Blocks, or the block count when it is
        /// absent.
        /// </summary>
        private int GetParagraphIndex(Paragraph p)
        {
            int result = 0;
            foreach (Block b in this.Document.Blocks)
            {
                if (b == p)
                    break;
                result++;
            }
            return result;
        }

        /// <summary>
        /// Maps a Text index to its line by growing the joined lines one at a time; an index on a
        /// newline belongs to the line before it. In "ab\ncd", index 2 gives 0 and index 4 gives 1;
        /// indices past the end give 0.
        /// </summary>
        private int GetParagraphIndex(int position)
        {
            int result = 0;
            string str = "";
            string[] sArray = this.Text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < sArray.Count();i++ )
            {
                str += (i > 0 ? "\n" : "") + sArray[i];
                if (position <= str.Length)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Subtracts five units per blank at or before the raw position. Each blank's raw position
        /// is Position plus five per earlier blank, and the loop stops at the first blank beyond
        /// the input, so blanks must be in ascending order. Example: blanks at 3 and 7, raw 20: raw
        /// blanks 3 and 12 are passed, giving 10.
        /// </summary>
        private int GetTextPosition(int position)
        {
            int textposition =position;
           
            int offset=0;
            foreach (Blank b in BlankPosition)
            {
                int bp = b.Position+5 * offset;
                if (position < bp)
                {
                    break;
                }
                offset++;
            }
            textposition = position- offset*5;
            return textposition;
        }

        /// <summary>
        /// Fills the first paragraph's blanks in document order: the nth TextBox takes
        /// RightAnswer[n] from the FillBlanksViewModel DataContext, so that list needs an entry per
        /// blank. Later paragraphs are untouched.
        /// </summary>
        public void ShowAnswer()
        {
            if (this.Document.Blocks == null || this.Document.Blocks.Count == 0)
            {
                return;
            }
            int index = 0;
            InlineCollection inlineCollection = (this.Document.Blocks.ElementAt(0) as Paragraph).Inlines;
            foreach (Inline inline in inlineCollection)
            {
                if (inline is InlineUIContainer && (inline as InlineUIContainer).Child is TextBox)
                {
                    ((inline as InlineUIContainer).Child as TextBox).Text= (this.DataContext as FillBlanksViewModel).Model.RightAnswer[index];
                    index++;
                }
            }
   
        }
        /// <summary>
        /// Empties the same TextBoxes ShowAnswer fills, those in the first paragraph only.
        /// </summary>
        public void ClearAnswer()
        {
            if (this.Document.Blocks == null || this.Document.Blocks.Count == 0)
            {
                return;
            }
            int index = 0;
            InlineCollection inlineCollection = (this.Document.Blocks.ElementAt(0) as Paragraph).Inlines;
            foreach (Inline inline in inlineCollection)
            {
                if (inline is InlineUIContainer && (inline as InlineUIContainer).Child is TextBox)
                {
                    ((inline as InlineUIContainer).Child as TextBox).Text = "";
                    index++;
                }
            }

        }


        public void AddTextBox(TextPointer tp, Blank b)
        {
            // Underlined, transparent and not hit-testable, so the blank shows its bound text but
            // takes no clicks.
            TextBox tb = new TextBox
            {
                Style = Application.Current.Resources["TextBoxStyle"] as Style,
                MinWidth = 30,
                MinHeight = 20,
                Background = new SolidColorBrush(Colors.Transparent),
                BorderBrush = new SolidColorBrush(Colors.Black),
                BorderThickness = new Thickness(0, 0, 0, 1),
                Margin = new Thickness(3, 0, 3, -4),
                Padding = new Thickness(0, 0, 0, 0),
                VerticalContentAlignment = VerticalAlignment.Bottom,
                VerticalAlignment = VerticalAlignment.Bottom,
                IsHitTestVisible = false
            };
            tb.SetBinding
                (
                TextBox.TextProperty,
                new Binding("Text")
                {
                    Source = b
                }
                );
            // The DataContext must be a FillBlanksViewModel; the blank's font size follows the
            // title's FontSize.
            tb.SetBinding(
                TextBox.FontSizeProperty, 
           
            new Binding("FontSize")
                {
                    Source = (this.DataContext as FillBlanksViewModel).Model.TitleAttribute
                }
                );
            // Constructing the container with a TextPointer inserts it into the document at that
            // point; nothing else uses the variable.
            InlineUIContainer iui = new InlineUIContainer(tb, tp);
        }
        /// <summary>
        /// Orders blanks by ascending Position, the order that GetTextPosition and the rebuild's
        /// offset arithmetic expect.
        /// </summary>
        private static int Compare(Blank x, Blank y)
        {
            return x.Position.CompareTo(y.Position);
        }

        /// <summary>
        /// Needs a TextBlock named tbHint in the template: it gets Hint when Text is empty and is
        /// cleared otherwise.
        /// </summary>
        private void RichTextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            RichTextBoxEx box = sender as RichTextBoxEx;
            if (string.IsNullOrEmpty(box.Text))
            {
                TextBlock tip = box.Template.FindName("tbHint", box) as TextBlock;
                tip.Text = Hint;
            }
            else
            {
                TextBlock tip = box.Template.FindName("tbHint", box) as TextBlock;
                tip.Text = "";
            }

        }

        /// <summary>
        /// On load the hint is only shown for empty Text, never cleared.
        /// </summary>
        private void RichTextBoxEx_Loaded(object sender, RoutedEventArgs e)
        {
            RichTextBoxEx box = sender as RichTextBoxEx;
            if (string.IsNullOrEmpty(box.Text))
            {
                TextBlock tip = box.Template.FindName("tbHint", box) as TextBlock;
                tip.Text = Hint;
            }

        }

        /// <summary>
        /// Setting Text alone leaves the document as it is, because its callback is empty; the
        /// document is rebuilt from Text only when BlankPosition is replaced.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(RichTextBoxEx), new PropertyMetadata("",new PropertyChangedCallback(TextPropertyChangedCallback)));

        public static readonly DependencyProperty BlankPositionProperty =
             DependencyProperty.Register("BlankPosition", typeof(C.ObservableCollection<Blank>), typeof(RichTextBoxEx), new PropertyMetadata(null, new PropertyChangedCallback(PositionPropertyChangedCallback)));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public C.ObservableCollection<Blank> BlankPosition
        {
            get { return (C.ObservableCollection<Blank>)GetValue(BlankPositionProperty); }
            set { SetValue(BlankPositionProperty, value); }
        }
        
        private static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the document from Text and BlankPosition; the flag set first makes TextChanged
        /// ignore the edits made here.
        /// </summary>
        private static void PositionPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextBoxEx box = d as RichTextBoxEx;
            box.isPositionChanged = true;
            box.Document.Blocks.Clear();
            // Empty lines are dropped; each remaining line becomes one Paragraph holding one Run.
            string[] sArray = (box.Text).Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Paragraph paragraph=null;
            Run run = null;
            foreach (string s in sArray)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    paragraph = new Paragraph();
                    run = new Run();
                    run.Text = s;
                    paragraph.Inlines.Add(run);
                    box.Document.Blocks.Add(paragraph);
                }

            }
            // With no blanks, the document stays plain text.
            if (box.BlankPosition == null || box.BlankPosition.Count==0)
            {
                return;
            }
            int index = 0;
            foreach (Blank b in box.BlankPosition)
            {
                int index1 = box.GetParagraphIndex(b.Position);
               // Turns Position into a symbol offset: 3*(paragraph+1)-1 covers the tags before the
               // line net of Text's newlines, and index*5 covers each TextBox already inserted.
               // Example: "ab\ncd", first blank at 4, paragraph 1: 4+5+0 = 9, between 'c' and 'd'.
               TextPointer tp = box.Document.ContentStart.GetPositionAtOffset(b.Position + ((index1 + 1) * 3 - 1) + index*5, LogicalDirection.Forward);
                box.AddTextBox(tp,b);
                index++;
            }
        }

        /// <summary>
        /// The text shown in tbHint when the box is empty; it is registered without metadata, so it
        /// defaults to null.
        /// </summary>
        public static readonly DependencyProperty HintProperty = DependencyProperty.Register("Hint", typeof(string), typeof(RichTextBoxEx));

        public string Hint
        {
            get
            {
                return (string)this.GetValue(RichTextBoxEx.HintProperty);
            }
            set
            {
                this.SetValue(RichTextBoxEx.HintProperty, value);
            }
        }
    }

}
