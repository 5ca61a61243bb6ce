/*
 * Two TextBlock subclasses that rebuild their Inlines whenever their string properties change,
 * colouring parts of the text red. HighLightControl treats each '#' or '@' as a marker, colours
 * the text inside alternating pairs of markers and drops the markers themselves.
 * HighLightWithKeyControl colours every occurrence of its Key string inside MyText.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.TextBlockHighLight
{
    public class HighLightControl : TextBlock
    {
        /// <summary>
        /// Registered under the name "MyText" even though the field is TextProperty. Input comes
        /// through this property, not through the base TextBlock.Text.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("MyText", typeof(string), typeof(HighLightControl),
                                        new PropertyMetadata("", new PropertyChangedCallback(TextPropertyChangedCallback)));

        public string MyText
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        private static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as HighLightControl;
            var textString = control.MyText;
            // Clears the previous runs first, so each change replaces the content instead of
            // appending to it.
            control.Inlines.Clear();
            control.setHighLightUI(textString, control);
        }

        /// <summary>
        /// 累计高亮个数，走原始@##@
        /// </summary>
        private void setHighLightUI(string st, HighLightControl hl)
        {
            //为空
            if (string.IsNullOrEmpty(st) || string.IsNullOrWhiteSpace(st))
            {
                return;
            }
            //不为空
            ArrayList arrayList = new ArrayList();
            // Records the index of every marker. '#' and '@' are interchangeable, so "a@b#c"
            // highlights "b".
            int i = 0;
            foreach (char cs in st)
            {
                if (cs.ToString() == "#" || cs.ToString() == "@")
                {
                    arrayList.Add(i);
                }
                i++;
            }

            //st的内容不存在高亮关键字
            if (arrayList.Count == 0)
            {
                // Without markers, the whole string becomes one plain run.
                Run run = new Run
                              {
                                  Text = st
                              };
                hl.Inlines.Add(run);
                return;
            }

            //第一个关键字不在起始位置
            if (Int32.Parse(arrayList[0].ToString()) != 0)
            {
                Run run = new Run
                              {
                                  Text = st.Substring(0, Int32.Parse(arrayList[0].ToString()))
                              };
                hl.Inlines.Add(run);
            }

            // Pairs consecutive markers: text between markers 0 and 1, 2 and 3, and so on is red,
            // while text between 1 and 2, 3 and 4 is plain. For "a#bc#d" the markers sit at 1 and
            // 4, giving plain "a", red "bc" here and plain "d" below.
            for (int j = 0; j < arrayList.Count - 1; j++)
            {
                if (j % 2 == 0)
                {
                    Run run = new Run
                                  {
                                      Text =
                                          st.Substring(Int32.Parse(arrayList[j].ToString()) + 1,
                                                       Int32.Parse(arrayList[j + 1].ToString()) -
                                                       Int32.Parse(arrayList[j].ToString()) - 1),
                                      Foreground = new SolidColorBrush(Colors.Red),
                                  };
                    hl.Inlines.Add(run);
                }
                else
                {
                    Run run = new Run
                                  {
                                      Text =
                                          st.Substring(Int32.Parse(arrayList[j].ToString()) + 1,
                                                       Int32.Parse(arrayList[j + 1].ToString()) -
                                                       Int32.Parse(arrayList[j].ToString()) - 1)
                                  };
                    hl.Inlines.Add(run);
                }
            }

            //最后一个关键字后是否还有后续
            if (Int32.Parse(arrayList[arrayList.Count - 1].ToString()) == st.Length)
            {
                return;
            }
            else
            {
                // Whatever follows the last marker is added as one plain run.
                Run run = new Run
                              {
                                  Text =
                                      st.Substring(Int32.Parse(arrayList[arrayList.Count - 1].ToString()) + 1,
                                                   st.Length - Int32.Parse(arrayList[arrayList.Count - 1].ToString()) -
                                                   1)
                              };
                hl.Inlines.Add(run);
                return;
            }
        }
    }

    /// <summary>
    /// 高亮显示文本中的关键字
    /// </summary>
    public class HighLightWithKeyControl : TextBlock
    {
        /// <summary>
        /// Key and MyText share one callback, so changing either rebuilds the display.
        /// </summary>
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register("Key", typeof(string), typeof(HighLightWithKeyControl),
                                        new PropertyMetadata("", new PropertyChangedCallback(TextPropertyChangedCallback)));

        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public static readonly DependencyProperty MyTextProperty =
            DependencyProperty.Register("MyText", typeof(string), typeof(HighLightWithKeyControl),
                                        new PropertyMetadata("", new PropertyChangedCallback(TextPropertyChangedCallback)));

        public string MyText
        {
            get
            {
                return (string)GetValue(MyTextProperty);
            }
            set
            {
                SetValue(MyTextProperty, value);
            }
        }

        private static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as HighLightWithKeyControl;
            var textString = control.MyText;
            control.Inlines.Clear();
            control.setHighLightUI(textString);
        }

        private void setHighLightUI(string text)
        {
            // Empty or whitespace-only text leaves the control empty, because the callback has
            // already cleared the inlines.
            if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
                return;

            // An empty Key shows the text unstyled through Text.
            if (string.IsNullOrEmpty(this.Key))
            {
                this.Text = text;
            }
            else
            {
                int startIndex = 0;
                int index = -1;
                // Scans left to right for non-overlapping matches, adding the plain text before
                // each match, then the key in red, then resuming after it. For text "abcab" and
                // key "ab" this gives red "ab", plain "c", red "ab". IndexOf with a string
                // argument compares using the current culture.
                while (startIndex < text.Length)
                {
                    index = text.IndexOf(this.Key, startIndex);
                    int length = (index < 0 ? text.Length : index) - startIndex;
                    if (length > 0)
                        this.Inlines.Add(text.Substring(startIndex, length));
                    if (index < 0)
                        break;
                    var run = new Run(this.Key)
                              {
                                  Foreground = new SolidColorBrush(Colors.Red)
                              };
                    this.Inlines.Add(run);
                    startIndex = index + this.Key.Length;
                }
            }
        }

    }
}
