/*
 * Shifts a DesignerItem's Canvas.Left and Canvas.Top by the difference between two bounding
 * rectangles, startRect and endRect, given the item's rotation angle and a horizontal and vertical
 * alignment. SetLaocation turns the angle into a whole-degree int and passes the call to at most
 * one handler. There is one handler for each quarter turn (0, 90, 180, 270) and one for each open
 * quadrant between them, where a split at the quadrant's midpoint (45, 135, 225, 315) chooses the
 * formulas. Each handler measures how far one edge moved, left (X), right (X + Width), top (Y) or
 * bottom (Y + Height), then adds that amount to or subtracts it from the item's current Canvas
 * coordinate. No fields are kept, so each call is one relative adjustment on top of the position
 * the item already has.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Core.Model;
using System.Windows.Shapes;

namespace TeacherAssistant.CoursewareEditor.Core.Controls
{
    /// <summary>
    /// Static methods only and no fields: the only state read or written is the Canvas.Left and
    /// Canvas.Top attached values of the element passed in. The caller therefore decides the order
    /// and count of calls, and running the same adjustment twice moves the item twice.
    /// </summary>
    public class SetLaocationForAngle
    {

        /// <summary>
        /// Picks the handler from the rotation. The handlers receive the original double angle, not
        /// the parsed int, and compare it against their midpoints. Angles below 0, or at 360 and
        /// above, match no branch and leave the item where it is. For 0 to 359 the four exact cases
        /// and the four open ranges do not overlap, so exactly one handler runs for each whole
        /// angle in that span.
        /// </summary>
        public static void SetLaocation(DesignerItem item, double angle, Rect startRect, Rect endRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            // Gets an int by going through text: 90.0 formats as "90" and parses to 90. A
            // fractional value such as 45.5 formats as "45.5", which int.Parse rejects with a
            // FormatException, and NaN formats as "NaN" and is rejected the same way. Callers must
            // pass a whole number of degrees; a negative whole value such as -30 parses but then
            // matches nothing below.
            int angleValue = int.Parse(angle.ToString());

            // Quarter turns are matched exactly here, and the range checks below exclude the same
            // four values. So 90, for example, reaches only SetLoactionFor90 and never
            // SetLoactionBetween90 or SetLoactionBetween180.
            switch (angleValue)
            {
                case 0:
                    // The double second argument selects the Rect overload of SetNormalLoaction,
                    // which works from size differences rather than from edge positions.
                    SetNormalLoaction(item, angle, startRect, endRect, horizontalAlignment, verticalAlignment);
                    break;
                case 90:
                    SetLoactionFor90(item, angle, startRect, endRect, horizontalAlignment, verticalAlignment);
                    break;
                case 180:
                    SetLoactionFor180(item, angle, startRect, endRect, horizontalAlignment, verticalAlignment);
                    break;
                case 270:
                    SetLoactionFor270(item, angle, startRect, endRect, horizontalAlignment, verticalAlignment);
                    break;
            }

            // Open range 1 to 89. For example, 30 and 60 both land here and are told apart inside
            // the handler by its strict 45-degree test.
            if (angleValue > 0 && angleValue < 90)
            {
                SetLoactionBetween90(item, angle, startRect, endRect, horizontalAlignment, verticalAlignment);
            }
            // Open range 91 to 179, split inside the handler by the strict 135-degree test.
            if (angleValue > 90 && angleValue < 180)
            {
                SetLoactionBetween180(item, angle, startRect, endRect, horizontalAlignment, verticalAlignment);
            }
            // Open range 181 to 269, split inside the handler by the strict 225-degree test.
            if (angleValue > 180 && angleValue < 270)
            {
                SetLoactionBetween270(item, angle, startRect, endRect, horizontalAlignment, verticalAlignment);
            }
            // The upper bound is 359 inclusive, so 360 matches neither this range nor case 0 and
            // causes no movement. A full turn has to be given as 0 to get the angle-0 behaviour.
            if (angleValue > 270 && angleValue <= 359)
            {
                SetLoactionBetween360(item, angle, startRect, endRect, horizontalAlignment, verticalAlignment);
            }

        }


        /// <summary>
        /// Places a Rectangle shape against the item. Here endRect is a Shape, not a Rect, and the
        /// deltas are the shape's Width and Height minus the item's. Only Top vertical and Left
        /// horizontal alignments write anything; every other alignment leaves the shape unmoved.
        /// SetLaocation does not reach this overload, because it passes Rect values.
        /// </summary>
        public static void SetNormalLoaction(DesignerItem item, Rectangle endRect, double angleValue, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            //水平方向偏移量
            double widthDelta = endRect.Width - item.Width;
            //垂直方向偏移量
            double heightDelta = endRect.Height - item.Height;
            // For this item type the item's Width and Height are scaled by 1.5 before subtracting.
            // Example: an item Width of 100 counts as 150, so a 160-wide shape gives a widthDelta
            // of 10 instead of 60.
            if (item.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
            {
                //使用CefGlueBrowser时，因为宽度和高度都只为ActualWidth.再缩小了1.5倍
                widthDelta = endRect.Width - item.Width * 1.5;
                heightDelta = endRect.Height - item.Height * 1.5;
            }
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    // Reads the item's Canvas.Top but writes the result onto the shape, so the
                    // shape's top sits heightDelta above the item's. If the item has no Canvas.Top
                    // set, WPF's GetTop returns NaN and the shape receives NaN.
                    heightDelta = Canvas.GetTop(item) - heightDelta;
                    Canvas.SetTop(endRect, heightDelta);
                    break;
            }
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    // Same pattern horizontally: shape Left = item Left minus widthDelta. With
                    // item Left 200, item Width 100 and shape Width 120, the shape gets Left 180,
                    // and the right edges match because 180 + 120 equals 200 + 100.
                    widthDelta = Canvas.GetLeft(item) - widthDelta;
                    Canvas.SetLeft(endRect, widthDelta);
                    break;
            }
        }


        /// <summary>
        /// 设置正常情况下的标注起始坐标
        /// </summary>
        /// <param name="item"></param>
        /// <param name="angleValue"></param>
        /// <param name="startRect"></param>
        /// <param name="endRect"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="verticalAlignment"></param>
        public static void SetNormalLoaction(DesignerItem item, double angleValue, Rect startRect, Rect endRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            //水平方向偏移量
            double widthDelta = endRect.Width - startRect.Width;
            //垂直方向偏移量
            double heightDelta = endRect.Height - startRect.Height;
            // The angle-0 handler uses only size differences; the rectangles' X and Y are ignored.
            // With Top alignment Canvas.Top drops by the height growth, so Top plus rectangle
            // height stays the same: height 50 to 70 moves Top from 300 to 280, and 300 + 50
            // equals 280 + 70. Bottom, Center and Stretch vertical alignments leave Top unchanged.
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    heightDelta = Canvas.GetTop(item) - heightDelta;
                    Canvas.SetTop(item, heightDelta);
                    break;
            }
            // With Left alignment Canvas.Left drops by the width growth: width 100 to 120 moves
            // Left from 200 to 180, keeping Left plus rectangle width at 300. Right, Center and
            // Stretch horizontal alignments leave Left unchanged. Because the two switches are
            // independent, Top and Left can both be applied in one call.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    widthDelta = Canvas.GetLeft(item) - widthDelta;
                    Canvas.SetLeft(item, widthDelta);
                    break;
            }
        }

        /// <summary>
        /// 设置旋转角度为90的元素的标注数值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="angleValue"></param>
        /// <param name="startRect"></param>
        /// <param name="endRect"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="verticalAlignment"></param>
        public static void SetLoactionFor90(DesignerItem item, double angleValue, Rect startRect, Rect endRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            //水平方向偏移量
            double widthDelta = endRect.Width - startRect.Width;
            //垂直方向偏移量
            double heightDelta = endRect.Height - startRect.Height;
            // At 90 degrees each Top and Bottom combination sets both coordinates from edge
            // shifts, and the size-based starting deltas are overwritten before any write.
            // Vertical Center has no case here and is handled by the second switch. Vertical
            // Stretch, and horizontal Stretch under Top or Bottom, match no case and move nothing.
            // An item with no Canvas.Left or Canvas.Top set gets NaN from WPF's getters, so the
            // written value is NaN too.
            switch (verticalAlignment)
            {
                // Examples in this file use start (X 10, Y 20, W 100, H 50) and end (X 4, Y 14, W
                // 120, H 60), with Left 200 and Top 300. This gives a left shift of 4 - 10 = -6, a
                // right shift of 124 - 110 = 14, a top shift of 14 - 20 = -6 and a bottom shift of
                // 74 - 70 = 4.
                case VerticalAlignment.Top:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Top and Left: Canvas.Left subtracts the left shift and Canvas.Top
                            // subtracts the bottom shift. With the example numbers, Left becomes
                            // 200 - (-6) = 206 and Top becomes 300 - 4 = 296. Subtracting moves
                            // the item opposite to the edge's motion.
                            widthDelta = endRect.X - startRect.X;
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        // Top and Center adds the right shift to Left, so the item moves the same
                        // way as that edge instead of against it, while the top shift is
                        // subtracted. Example: Left 200 + 14 = 214, Top 300 - (-6) = 306.
                        case HorizontalAlignment.Center:
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) + widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        // Top and Right subtracts the left and top shifts: Left 200 - (-6) = 206,
                        // Top 300 - (-6) = 306.
                        case HorizontalAlignment.Right:
                            widthDelta = endRect.X - startRect.X;
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                    }
                    break;
                // Under Bottom alignment every horizontal case subtracts the right shift from Left
                // (200 - 14 = 186 in the example); only the Top formula differs between them.
                case VerticalAlignment.Bottom:
                    switch (horizontalAlignment)
                    {
                        // Bottom and Left: Top subtracts the bottom shift, 300 - 4 = 296.
                        case HorizontalAlignment.Left:
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        // Bottom with Center or Right: Top subtracts the top shift instead, 300 -
                        // (-6) = 306.
                        case HorizontalAlignment.Center:
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                    }
                    break;
            }

            // Handles vertical Center, which the first switch has no case for. Each branch checks
            // for Center itself, so an item that a Top or Bottom call already moved is not moved
            // again here. Horizontal Center with vertical Center matches nothing, so that pairing
            // leaves the item in place.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        widthDelta = endRect.Width + endRect.X - (startRect.Width + startRect.X);
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Y - startRect.Y;
                        // Left with vertical Center adds the top shift rather than subtracting it.
                        // With a top shift of -6, Top 300 becomes 294, while Left loses the right
                        // shift: 200 - 14 = 186.
                        heightDelta = Canvas.GetTop(item) + heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Right with vertical Center subtracts both the right shift and the top
                        // shift: Left 186 and Top 306 in the example.
                        widthDelta = endRect.Width + endRect.X - (startRect.Width + startRect.X);
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Y - startRect.Y;
                        heightDelta = Canvas.GetTop(item) - heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
            }
        }



        /// <summary>
        /// 设置旋转角度为0--90的元素的标注数值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="angleValue"></param>
        /// <param name="startRect"></param>
        /// <param name="endRect"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="verticalAlignment"></param>
        public static void SetLoactionBetween90(DesignerItem item, double angleValue, Rect startRect, Rect endRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            //水平方向偏移量
            double widthDelta = endRect.Width - startRect.Width;
            //垂直方向偏移量
            double heightDelta = endRect.Height - startRect.Height;
            // Same two-switch layout as the 90-degree handler, but four combinations (Left or
            // Right with Top or Bottom) choose formulas by whether angleValue is above 45. The
            // test is strict, so exactly 45 uses the else formulas. Coming through SetLaocation,
            // only whole angles from 1 to 89 reach here, since a fractional angle fails the parse
            // there.
            switch (verticalAlignment)
            {
                // Under Top, the Center case has no 45-degree split; the corner cases do.
                case VerticalAlignment.Top:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Above 45 Left subtracts the left shift, and at or below 45 it
                            // subtracts the right shift; Top subtracts the bottom shift either
                            // way. Example at 60: Left 200 - (-6) = 206. At 30: Left 200 - 14 =
                            // 186. Top is 296 in both.
                            if (angleValue > 45)
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }


                            break;
                        // Top and Center: the right shift is added to Left (214) and the bottom
                        // shift is subtracted from Top (296).
                        case HorizontalAlignment.Center:
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) + widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Top and Right keeps the left shift for Left in both halves (206).
                            // Top subtracts the top shift above 45 (306) and the bottom shift at
                            // or below it (296).
                            if (angleValue > 45)
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }

                            break;
                    }
                    break;
                // Under Bottom the Left and Right cases split at 45, and Center does not.
                case VerticalAlignment.Bottom:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Bottom and Left: Left subtracts the right shift in both halves
                            // (186). Above 45 Top subtracts the bottom shift (296); at or below 45
                            // it adds the top shift instead, 300 + (-6) = 294.
                            if (angleValue > 45)
                            {
                                widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) + heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                        // Bottom and Center: the right shift is subtracted from Left (186) and the
                        // top shift from Top (306).
                        case HorizontalAlignment.Center:
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Bottom and Right: above 45 Left uses the right shift (186),
                            // otherwise the left shift (206). Top subtracts the top shift in both
                            // halves (306).
                            if (angleValue > 45)
                            {
                                widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                    }
                    break;
            }

            // Vertical Center is resolved here with no 45-degree split; both branches are gated on
            // Center, so Top or Bottom calls pass through untouched.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Left: the right shift is subtracted from Left (186)
                        // and the top shift is added to Top (294).
                        widthDelta = endRect.Width + endRect.X - (startRect.Width + startRect.X);
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Y - startRect.Y;
                        heightDelta = Canvas.GetTop(item) + heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Right: the left shift is subtracted from Left (206)
                        // and the bottom shift is added to Top, 300 + 4 = 304.
                        widthDelta = endRect.X - startRect.X;
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Height + endRect.Y - (startRect.Height + startRect.Y);
                        heightDelta = Canvas.GetTop(item) + heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
            }
        }


        /// <summary>
        /// 设置旋转角度为180的元素的标注数值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="angleValue"></param>
        /// <param name="startRect"></param>
        /// <param name="endRect"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="verticalAlignment"></param>
        public static void SetLoactionFor180(DesignerItem item, double angleValue, Rect startRect, Rect endRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            //水平方向偏移量
            double widthDelta = endRect.Width - startRect.Width;
            //垂直方向偏移量
            double heightDelta = endRect.Height - startRect.Height;
            // At 180 degrees the horizontal Center cases change only Top, and the vertical Center
            // cases change only Left. The four corner combinations set both coordinates. Stretch
            // alignments match nothing.
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Top and Left: the left and top shifts are both subtracted, giving
                            // Left 206 and Top 306 in the example.
                            widthDelta = endRect.X - startRect.X;
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Center:
                            // Top and Center: Top gains the top shift, 300 + (-6) = 294;
                            // Canvas.Left is neither read nor written.
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) + heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Top and Right: the right shift is subtracted from Left (186) and the
                            // top shift from Top (306).
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                    }
                    break;
                case VerticalAlignment.Bottom:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Bottom and Left: the left shift is used for Left (206) and the
                            // bottom shift for Top (296).
                            widthDelta = endRect.X - startRect.X;
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Center:
                            // Bottom and Center: only Top moves, by the bottom shift written out
                            // term by term: 60 + 14 - 50 - 20 = 4, so Top becomes 296.
                            heightDelta = endRect.Height + endRect.Y - startRect.Height - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Bottom and Right: the right and bottom shifts are used, giving Left
                            // 186 and Top 296.
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                    }
                    break;
            }

            // For vertical Center only Canvas.Left is touched; Top keeps its value.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Left adds the left shift: 200 + (-6) = 194.
                        widthDelta = endRect.X - startRect.X;
                        widthDelta = Canvas.GetLeft(item) + widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Right subtracts the right shift: 200 - 14 = 186.
                        widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                    }
                    break;
            }
        }




        /// <summary>
        /// 设置旋转角度为90--180的元素的标注数值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="angleValue"></param>
        /// <param name="startRect"></param>
        /// <param name="endRect"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="verticalAlignment"></param>
        public static void SetLoactionBetween180(DesignerItem item, double angleValue, Rect startRect, Rect endRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            //水平方向偏移量
            double widthDelta = endRect.Width - startRect.Width;
            //垂直方向偏移量
            double heightDelta = endRect.Height - startRect.Height;
            // Quadrant handler for 91 to 179. The four corner combinations split on angleValue
            // above 135, and 135 itself takes the else formulas; Center cases have a single
            // formula each.
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Top and Left: Left subtracts the left shift in both halves (206).
                            // Above 135 Top subtracts the top shift (306), otherwise the bottom
                            // shift (296).
                            if (angleValue > 135)
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                        case HorizontalAlignment.Center:
                            // Top and Center: the right shift is added to Left (214) and the top
                            // shift is subtracted from Top (306).
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) + widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Top and Right: above 135 Left subtracts the right shift (186),
                            // otherwise the left shift (206). Top subtracts the top shift in both
                            // halves (306).
                            if (angleValue > 135)
                            {
                                widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                    }
                    break;
                case VerticalAlignment.Bottom:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Bottom and Left: Left adds the left shift, 200 + (-6) = 194, and Top
                            // subtracts the bottom shift, giving 296. Either side of 135 yields
                            // these same values.
                            if (angleValue > 135)
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) + widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) + widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                        case HorizontalAlignment.Center:
                            // Bottom and Center: the left shift is added to Left (194) and the
                            // bottom shift is subtracted from Top (296).
                            widthDelta = endRect.X - startRect.X;
                            widthDelta = Canvas.GetLeft(item) + widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Bottom and Right: Left subtracts the right shift either way (186).
                            // Above 135 Top subtracts the bottom shift (296), otherwise the top
                            // shift (306).
                            if (angleValue > 135)
                            {
                                widthDelta = endRect.Width + endRect.X - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Height + endRect.Y - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.Width + endRect.X - startRect.Width - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                    }
                    break;
            }

            // Vertical Center handling for this quadrant has no 135-degree split.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Left: the left shift and the bottom shift are both
                        // subtracted, giving Left 206 and Top 296.
                        widthDelta = endRect.X - startRect.X;
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Height + endRect.Y - startRect.Height - startRect.Y;
                        heightDelta = Canvas.GetTop(item) - heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Right: the right shift is subtracted from Left
                        // (186) and the bottom shift is added to Top (304).
                        widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Height + endRect.Y - (startRect.Height + startRect.Y);
                        heightDelta = Canvas.GetTop(item) + heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
            }
        }



        /// <summary>
        /// 设置旋转角度为270的元素的标注数值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="angleValue"></param>
        /// <param name="startRect"></param>
        /// <param name="endRect"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="verticalAlignment"></param>
        public static void SetLoactionFor270(DesignerItem item, double angleValue, Rect startRect, Rect endRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            //水平方向偏移量
            double widthDelta = endRect.Width - startRect.Width;
            //垂直方向偏移量
            double heightDelta = endRect.Height - startRect.Height;
            // At 270 degrees every Top combination subtracts the right shift from Left, while the
            // Bottom combinations each use their own pair of edges.
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Top with Left or Center: the right and top shifts are subtracted,
                            // giving Left 186 and Top 306.
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Center:
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Top and Right: the right shift is used for Left (186) and the bottom
                            // shift for Top (296).
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                    }
                    break;
                case VerticalAlignment.Bottom:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Bottom and Left: the left and top shifts are subtracted, giving 206
                            // and 306.
                            widthDelta = endRect.X - startRect.X;
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Center:
                            // Bottom and Center: the right shift is added to Left, 200 + 14 = 214,
                            // and the top shift is subtracted, giving 306.
                            widthDelta = endRect.Width + endRect.X - startRect.Width - startRect.X;
                            widthDelta = Canvas.GetLeft(item) + widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Bottom and Right: the left shift is used for Left (206) and the
                            // bottom shift for Top (296).
                            widthDelta = endRect.X - startRect.X;
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                    }
                    break;
            }

            // Vertical Center for 270 degrees: both branches use the left and top shifts and
            // differ only in the sign applied to Top.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Left: the left and top shifts are subtracted,
                        // giving 206 and 306.
                        widthDelta = endRect.X - startRect.X;
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Y - startRect.Y;
                        heightDelta = Canvas.GetTop(item) - heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Right: the left shift is subtracted (206) but the
                        // top shift is added (294).
                        widthDelta = endRect.X - startRect.X;
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Y - startRect.Y;
                        heightDelta = Canvas.GetTop(item) + heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
            }
        }



        /// <summary>
        /// 设置旋转角度为180--270的元素的标注数值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="angleValue"></param>
        /// <param name="startRect"></param>
        /// <param name="endRect"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="verticalAlignment"></param>
        public static void SetLoactionBetween270(DesignerItem item, double angleValue, Rect startRect, Rect endRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            //水平方向偏移量
            double widthDelta = endRect.Width - startRect.Width;
            //垂直方向偏移量
            double heightDelta = endRect.Height - startRect.Height;
            // Quadrant handler for 181 to 269. The corner combinations split on angleValue above
            // 225, and 225 takes the else formulas.
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Top and Left: above 225 Left subtracts the right shift (186);
                            // otherwise it adds the left shift (194). Top subtracts the top shift
                            // in both halves (306).
                            if (angleValue > 225)
                            {
                                widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) + widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                        case HorizontalAlignment.Center:
                            // Top and Center: the right and top shifts are subtracted, giving 186
                            // and 306.
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Top and Right: Left subtracts the right shift either way (186).
                            // Above 225 Top subtracts the bottom shift (296), otherwise the top
                            // shift (306).
                            if (angleValue > 225)
                            {
                                widthDelta = endRect.Width + endRect.X - startRect.Width - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Height + endRect.Y - startRect.Height - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                    }
                    break;
                case VerticalAlignment.Bottom:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Bottom and Left: Left subtracts the left shift either way (206).
                            // Above 225 Top subtracts the top shift (306), otherwise the bottom
                            // shift (296).
                            if (angleValue > 225)
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                        case HorizontalAlignment.Center:
                            // Bottom and Center: the right shift is added to Left (214) and the
                            // bottom shift is subtracted from Top (296).
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) + widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Bottom and Right: above 225 Left subtracts the left shift (206),
                            // otherwise the right shift (186). Top subtracts the bottom shift in
                            // both halves (296).
                            if (angleValue > 225)
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Height + endRect.Y - startRect.Height - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.Width + endRect.X - startRect.Width - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Height + endRect.Y - startRect.Height - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                    }
                    break;
            }

            // Vertical Center for this quadrant subtracts in both branches and has no 225-degree
            // split.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Left: the left and top shifts are subtracted,
                        // giving 206 and 306.
                        widthDelta = endRect.X - startRect.X;
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Y - startRect.Y;
                        heightDelta = Canvas.GetTop(item) - heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Right: the right and bottom shifts are subtracted,
                        // giving 186 and 296.
                        widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Height + endRect.Y - startRect.Height - startRect.Y;
                        heightDelta = Canvas.GetTop(item) - heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
            }
        }


        /// <summary>
        /// 设置旋转角度为270--360的元素的标注数值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="angleValue"></param>
        /// <param name="startRect"></param>
        /// <param name="endRect"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="verticalAlignment"></param>
        public static void SetLoactionBetween360(DesignerItem item, double angleValue, Rect startRect, Rect endRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            //水平方向偏移量
            double widthDelta = endRect.Width - startRect.Width;
            //垂直方向偏移量
            double heightDelta = endRect.Height - startRect.Height;
            // Quadrant handler for 271 to 359, split on angleValue above 315, with 315 taking the
            // else formulas. Every write in this handler subtracts its shift, except the Left
            // update for Bottom and Center, which adds.
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Top and Left: the right shift is subtracted in both halves (186).
                            // Above 315 Top uses the bottom shift (296), otherwise the top shift
                            // (306).
                            if (angleValue > 315)
                            {
                                widthDelta = endRect.Width + endRect.X - startRect.Width - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Height + endRect.Y - startRect.Height - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.Width + endRect.X - startRect.Width - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                        case HorizontalAlignment.Center:
                            // Top and Center: the right and bottom shifts are subtracted, giving
                            // 186 and 296.
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) - widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Top and Right: above 315 Left uses the left shift (206), otherwise
                            // the right shift (186). Top uses the bottom shift in both halves
                            // (296).
                            if (angleValue > 315)
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                    }
                    break;
                case VerticalAlignment.Bottom:
                    switch (horizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // Bottom and Left: above 315 Left uses the right shift (186),
                            // otherwise the left shift (206). Top uses the top shift in both
                            // halves (306).
                            if (angleValue > 315)
                            {
                                widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                        case HorizontalAlignment.Center:
                            // Bottom and Center: the right shift is added to Left (214) and the
                            // top shift is subtracted from Top (306).
                            widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                            widthDelta = Canvas.GetLeft(item) + widthDelta;
                            Canvas.SetLeft(item, widthDelta);
                            heightDelta = endRect.Y - startRect.Y;
                            heightDelta = Canvas.GetTop(item) - heightDelta;
                            Canvas.SetTop(item, heightDelta);
                            break;
                        case HorizontalAlignment.Right:
                            // Bottom and Right: the left shift is used in both halves (206). Above
                            // 315 Top uses the top shift (306), otherwise the bottom shift (296).
                            if (angleValue > 315)
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = endRect.Y - startRect.Y;
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            else
                            {
                                widthDelta = endRect.X - startRect.X;
                                widthDelta = Canvas.GetLeft(item) - widthDelta;
                                Canvas.SetLeft(item, widthDelta);
                                heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                                heightDelta = Canvas.GetTop(item) - heightDelta;
                                Canvas.SetTop(item, heightDelta);
                            }
                            break;
                    }
                    break;
            }

            // Vertical Center for the last quadrant has no 315-degree split; Center with Center
            // again moves nothing.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Left: the right and top shifts are subtracted,
                        // giving 186 and 306.
                        widthDelta = (endRect.Width + endRect.X) - (startRect.Width + startRect.X);
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = endRect.Y - startRect.Y;
                        heightDelta = Canvas.GetTop(item) - heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (verticalAlignment == VerticalAlignment.Center)
                    {
                        // Vertical Center with Right: the left and bottom shifts are subtracted,
                        // giving 206 and 296.
                        widthDelta = endRect.X - startRect.X;
                        widthDelta = Canvas.GetLeft(item) - widthDelta;
                        Canvas.SetLeft(item, widthDelta);
                        heightDelta = (endRect.Height + endRect.Y) - (startRect.Height + startRect.Y);
                        heightDelta = Canvas.GetTop(item) - heightDelta;
                        Canvas.SetTop(item, heightDelta);
                    }
                    break;
            }
        }

    }
}
