/*
 * Keeps the state of a matching exercise: the connector controls on screen, the pairs of connector
 * tags the user has linked, and the connectors involved in the current drag. AddConnector
 * registers and numbers connectors and raises Notify2 once the expected count is reached. Links
 * are added and removed by tag pair, and each change is reported through Notify. AnchorConnector
 * finds the connector under a point, limited by the column layout, and JudgementConnector marks
 * pairs right or wrong after HandleMatch has flagged the correct ones. Clear drops everything,
 * while Reset keeps the connectors and discards only the links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel
{
    public class ConnectorManager
    {
        /// <summary>
        /// The arguments are the two tags, true when a pair was added or false when it was removed,
        /// and Clear's isWithAnswer flag, which AddMatch and RemoveMatch pass as false.
        /// </summary>
        public event Action<string, string, bool, bool> Notify;
        /// <summary>
        /// AddConnector raises this when the running connector count reaches MaxIndex.
        /// </summary>
        public event Action Notify2;

        public List<MatchPair> Matchs { get; set; }

        public List<LineConnector> Connectors { get; set; }

        public LineConnector LastAnchor { get; set; }

        public LineConnector StartConnector { get; set; }

        public LineConnector EndConnector { get; set; }

        /// <summary>
        /// This is compared for equality only, so Notify2 never fires for a value of 0 or for a
        /// count already passed.
        /// </summary>
        public int MaxIndex { get; set; }

        /// <summary>
        /// Holds the number of connectors registered and the next index to hand out; Clear sets it
        /// to 0, and Reset leaves it unchanged.
        /// </summary>
        private int connectorIndex = 0;

        /// <summary>
        /// A value of 2 or 3 selects the filtering in AnchorConnector; any other value, including 0
        /// after Clear, disables it.
        /// </summary>
        public int Columns { get; set; }

        public ConnectorManager()
        {
            Connectors = new List<LineConnector>();
            Matchs = new List<MatchPair>();
        }

        /// <summary>
        /// Returns the first stored pair that holds both tags in either order, or null if there is
        /// none.
        /// </summary>
        public MatchPair FindMatch(string s1,string s2)
        {
            foreach (MatchPair mp in Matchs)
            {
                if (mp.IsMatched(s1, s2))
                {
                    return mp;
                }
            }
            return null;
        }

        /// <summary>
        /// Flags every stored pair with these tags, and only flagged pairs count as right in
        /// JudgementConnector. Tags with no stored pair are ignored.
        /// </summary>
        public void HandleMatch(string s1,string s2)
        {
            foreach (MatchPair mp in Matchs)
            {
                if (mp.IsMatched(s1, s2))
                {
                    mp.Matched = true;
                }
            }
        }

        /// <summary>
        /// A pair already stored in either order is ignored and raises no event.
        /// </summary>
        public void AddMatch(string s1, string s2)
        {
            if (FindMatch(s1, s2) == null)
            {
                Matchs.Add(new MatchPair(s1, s2));
                if (Notify != null)
                {
                    Notify(s1, s2, true,false);
                }
            }
        }

        public void RemoveMatch(string s1,string s2)
        {
            MatchPair mp = FindMatch(s1, s2);
            if (mp != null)
            {
                Matchs.Remove(mp);
                if (Notify != null)
                {
                    // The stored order of the tags is reported, which may differ from the order of
                    // the arguments.
                    Notify(mp.M1, mp.M2, false, false);
                }
            }
        }

        /// <summary>
        /// Scans the whole list and returns the last connector whose tag text equals the argument,
        /// or null. Every connector must have a non-null Tag.
        /// </summary>
        public LineConnector FindConnector(string tag)
        {
            LineConnector result = null;
            foreach (LineConnector lc in Connectors)
            {
                if (lc.Tag.ToString() == tag)
                {
                    result = lc;
                }
            }
            return result;
        }

        /// <summary>
        /// Indices start at 0. With MaxIndex 6, the sixth connector gets index 5, the count becomes
        /// 6, and Notify2 fires.
        /// </summary>
        public void AddConnector(LineConnector lc)
        {
            Connectors.Add(lc);
            lc.ConnectorIndex = connectorIndex++;
            if (MaxIndex == connectorIndex)
            {
                if (Notify2 != null)
                {
                    Notify2();
                }
            }
        }

        public void RemoveConnector(LineConnector lc)
        {
            Connectors.Remove(lc);
            // Only the count is lowered; indices already given to the remaining connectors are
            // unchanged.
            connectorIndex--;
        }

        public void Clear(bool isWithAnswer = true)
        {
            Columns = 0;
            connectorIndex = 0;
            LastAnchor = null;
            StartConnector = null;
            EndConnector = null;
            Connectors.Clear();
            int count = Matchs.Count;
            // Walking backwards keeps RemoveAt's indices valid, and each pair is reported before
            // it is removed, starting with the last pair.
            for (int i = count - 1; i >= 0; i--)
            {
                if (Notify != null)
                {
                    Notify(Matchs[i].M1, Matchs[i].M2, false, isWithAnswer);
                }
                Matchs.RemoveAt(i);
            }
        }

        /// <summary>
        /// Unlike Clear, this raises no Notify for the discarded pairs and keeps the connector list
        /// and count. Every connector is re-enabled for hit testing and its line is set to green.
        /// </summary>
        public void Reset()
        {
            LastAnchor = null;
            StartConnector = null;
            EndConnector = null;
            Matchs.Clear();
            foreach (LineConnector item in Connectors)
            {
                item.Reset();
                item.IsHitTestVisible = true;
                item.SetLineBg(Colors.Green);
            }
        }

        /// <summary>
        /// Returns the first connector in registration order whose centre lies within one rectangle
        /// width of pt. The clicked connector lc stays a candidate in both layouts. Tags are
        /// compared by their first character, so none may be empty.
        /// </summary>
        public LineConnector AnchorConnector(LineConnector lc, Point pt)
        {
            string ctx = lc.Tag.ToString();
            foreach (LineConnector item in Connectors)
            {
                //横排题只能进行左右连线
                if (Columns == 2)
                {
                    // With two columns, a connector whose tag starts with the same character as
                    // the clicked one is skipped, so links go only to the other side.
                    string itemTag = item.Tag.ToString();
                    if (!itemTag.Equals(ctx) && (ctx.Substring(0, 1) == itemTag.Substring(0, 1)))
                    {
                        continue;
                    }
                }
                //竖排题只需确定单击的连接器是最后一级，就进行相对关系的连线
                if (Columns == 3)
                {
                    // With three columns, other tags of the same length are skipped, as are tags
                    // of a different length whose first character differs. For example, from tag
                    // A1, tag A is kept while B and A2 are skipped.
                    string itemTag = item.Tag.ToString();
                    if ((ctx.Length == itemTag.Length && ctx != itemTag) || (ctx.Length != itemTag.Length && ctx.Substring(0, 1) != itemTag.Substring(0, 1)))
                    {
                        continue;
                    }
                }
                item.SetRect();
                Rect rect = item.GetRect();
                double dx = rect.X + rect.Width / 2 - pt.X;
                double dy = rect.Y + rect.Height / 2 - pt.Y;
                // Example: a 20 x 20 rectangle at (100, 50) has its centre at (110, 60). A point
                // at (125, 60) gives 15² = 225, which is at most 20² = 400, so it is a hit.
                if (Math.Pow(dx, 2) + Math.Pow(dy, 2) <= Math.Pow(rect.Width, 2))
                {
                    return item;
                }
            }
            return null;
        }

        public void SetHitTestVisible(bool flag)
        {
            foreach (LineConnector item in Connectors)
            {
                item.IsHitTestVisible = flag;
            }
        }

        /// <summary>
        /// For matched pairs, endpoints with two-character tags are marked right; for unmatched
        /// pairs, both endpoints' lines turn red. Afterwards every connector ignores hit tests
        /// until it is re-enabled.
        /// </summary>
        public void JudgementConnector()
        {
            foreach (MatchPair mp in Matchs)
            {
                if (mp.Matched)
                {
                    if (mp.M1.Length == 2)
                    {
                        var ms1 = from lc in Connectors where lc.Tag.ToString() == mp.M1 select lc;
                        foreach (LineConnector item1 in ms1)
                        {
                            item1.IsRight = true;
                        }
                    }

                    if (mp.M2.Length == 2)
                    {
                        var ms2 = from lc in Connectors where lc.Tag.ToString() == mp.M2 select lc;
                        foreach (LineConnector item2 in ms2)
                        {
                            item2.IsRight = true;
                        }
                    }
                }
                else
                {
                    var ms1 = from lc in Connectors where lc.Tag.ToString() == mp.M1 select lc;
                    foreach (LineConnector item in ms1)
                    {
                        item.SetLineBg(Colors.Red);
                    }

                    var ms2 = from lc in Connectors where lc.Tag.ToString() == mp.M2 select lc;
                    foreach (LineConnector item in ms2)
                    {
                        item.SetLineBg(Colors.Red);
                    }
                }
            }
            SetHitTestVisible(false);
        }

        /// <summary>
        /// An unordered pair of connector tags; Matched starts false and is set by HandleMatch.
        /// </summary>
        public class MatchPair
        {
            public bool Matched { get; set; }
            public string M1 { get; set; }
            public string M2 { get; set; }

            public MatchPair(string s1, string s2)
            {
                M1 = s1;
                M2 = s2;
                Matched = false;
            }

            /// <summary>
            /// Two pairs are equal when both tags agree in either order.
            /// </summary>
            public bool IsMatched(MatchPair p)
            {
                if ((p.M1 == M1 && p.M2 == M2) || (p.M1 == M2 && p.M2 == M1))
                {
                    return true;
                }
                return false;
            }

            public bool IsMatched(string s1, string s2)
            {
                if ((s1 == M1 && s2 == M2) || (s1 == M2 && s2 == M1))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
