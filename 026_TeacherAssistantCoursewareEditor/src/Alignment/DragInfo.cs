/*
 * Computes an item's new position and size from the two corners of a drag. When Scale is positive,
 * it keeps the item's aspect ratio by correcting one corner in place. GetItemInfoOfDrag writes its
 * corrections back into the end-point fields, so calling it again works from the corrected
 * corners.
 */
using System;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.Core.Alignment
{
    /// <summary>
    /// 拖拽尺寸信息
    /// </summary>
    public class DragInfo
    {
        public Double StartWidth;

        public Double StartHeight;

        public Double StartPoint1_X;

        public Double StartPoint1_Y;

        /// <summary>
        /// Height-to-width ratio: a derived height is width times Scale, and a derived width is
        /// height divided by Scale.
        /// </summary>
        public double Scale;

        public Double EndPoint1_X;

        public Double EndPoint1_Y;

        public Double EndPoint2_X;

        public Double EndPoint2_Y;

        public ItemPositionAndSize GetItemInfoOfDrag()
        {
            var item = new ItemPositionAndSize();

            // A Scale of zero or below leaves the corners as dragged, with no ratio kept.
            if (Scale > 0)
            {
                // Width growth weighted by Scale is compared with height growth to pick the
                // driving axis. Example: start 100x50, Scale 0.5, corners (0,0)-(140,60):
                // 40*0.5=20 is more than 10, so height becomes 140*0.5=70.
                if ((EndPoint2_X - EndPoint1_X - StartWidth) * Scale > (EndPoint2_Y - EndPoint1_Y - StartHeight))
                {
                    // If the top edge is still at its start, the bottom edge moves; otherwise the
                    // top moves and the bottom stays fixed. The X branch below does the same for
                    // the left and right edges.
                    if (EndPoint1_Y == StartPoint1_Y)
                    {
                        EndPoint2_Y = EndPoint1_Y + (EndPoint2_X - EndPoint1_X) * Scale;
                    }
                    else
                    {
                        EndPoint1_Y = EndPoint2_Y - (EndPoint2_X - EndPoint1_X) * Scale;
                    }
                }
                else
                {
                    if (EndPoint1_X == StartPoint1_X)
                    {
                        EndPoint2_X = EndPoint1_X + (EndPoint2_Y - EndPoint1_Y) / Scale;
                    }
                    else
                    {
                        EndPoint1_X = EndPoint2_X - (EndPoint2_Y - EndPoint1_Y) / Scale;
                    }
                }
            }

            item.PointX = EndPoint1_X;
            item.PointY = EndPoint1_Y;
            item.Width = EndPoint2_X - EndPoint1_X;
            item.Height = EndPoint2_Y - EndPoint1_Y;
            return item;
        }
    }

    /// <summary>
    /// 对象位置尺寸
    /// </summary>
    public class ItemPositionAndSize
    {
        public Double PointX;
        public Double PointY;
        public Double Width;
        public Double Height;
    }
}
