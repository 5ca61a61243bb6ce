/*
 * Aligns the selected top-level items on a designer canvas. It works out a reference rectangle and
 * passes that rectangle, with the direction, to an Alignment helper. A single selected item is
 * aligned within the whole canvas. Several items are aligned within the union of their boxes, each
 * box taken from Canvas.Left/Top plus the item's actual size, or from the canvas's bounding
 * rectangle if the item is rotated. The helper is created on first use and bound to the same
 * canvas, and the four margin properties hold the union while it is being computed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Core.Model;


namespace TeacherAssistant.CoursewareEditor.Core.Alignment
{
    /// <summary>
    /// 对齐处理类
    /// </summary>
    public class AlignmentManager
    {
        Alignment alignStrategy;
        DesignerCanvas designerCanvas;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageCanvas"></param>
        public AlignmentManager(DesignerCanvas pageCanvas)
        {
            designerCanvas = pageCanvas;
        }

        #region 属性

        /// <summary>
        /// Lazily builds the helper against the canvas given to the constructor, so a value set
        /// here replaces it for later calls.
        /// </summary>
        private Alignment AlignStrategy
        {
            get
            {
                if (alignStrategy == null)
                {
                    alignStrategy = new Alignment(designerCanvas);
                }
                return alignStrategy;
            }
            set
            {
                alignStrategy = value;
            }
        }

        double LeftMargin { get; set; }
        double RightMargin { get; set; }
        double TopMargin { get; set; }
        double BottomMargin { get; set; }

        #endregion

        /// <summary>
        /// 页面对齐
        /// </summary>
        public void ObjectAlign(AlignDirection direction)
        {
            // Only items whose ParentID is Guid.Empty are aligned, so members of a group stay
            // where their parent puts them; with no such item nothing happens.
            List<DesignerItem> designerItems = (from wrapper in designerCanvas.SelectionService.CurrentSelection
                                                where ((wrapper as DesignerItem).ParentID == Guid.Empty)
                                                select wrapper as DesignerItem).ToList();
            Rect rect = new Rect(0.0, 0.0, 0.0, 0.0);

            //通过范围域进行对齐
            bool isFirstCount = true;
            // With one item there is nothing to align it to but the page, so the reference rect is
            // the whole canvas at its actual size from (0,0).
            if (designerItems.Count == 1)
            {
                rect = new Rect(0.0, 0.0, designerCanvas.ActualWidth, designerCanvas.ActualHeight);
                AlignStrategy.SingleObjectAlign(designerItems[0], rect, direction);
                return;
            }

            if (designerItems.Count > 1)
            {
                double Left = 0;
                double Right = 0;
                double Top = 0;
                double Bottom = 0;

                designerItems.ForEach((wrapper) =>
                {
                    // Position is read from the attached Canvas.Left/Top values through their
                    // string form; the lambda overwrites these locals for every item.
                    Left = double.Parse(wrapper.GetValue(Canvas.LeftProperty).ToString());
                    Top = double.Parse(wrapper.GetValue(Canvas.TopProperty).ToString());

                    // Browser items count at 1.5 times their actual size, so a 200x100 one at
                    // (10,20) spans to (310,170).
                    if (wrapper.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                    {
                        Right = Left + wrapper.ActualWidth * 1.5;
                        Bottom = Top + wrapper.ActualHeight * 1.5;
                    }
                    else
                    {
                        Right = Left + wrapper.ActualWidth;
                        Bottom = Top + wrapper.ActualHeight;
                    }

                    // A rotated item uses the canvas's axis-aligned bounding rectangle instead,
                    // replacing the box computed above.
                    if (wrapper.AllowedRotate && wrapper.ItemArrangementModel.RotateAngle != 0)
                    {
                        Rect rotateRect = this.designerCanvas.GetBoundingRectangle(wrapper);
                        Left = rotateRect.X;
                        Top = rotateRect.Y;
                        Right = Left + rotateRect.Width;
                        Bottom = Top + rotateRect.Height;
                    }

                    // The first item seeds all four margins, so values left from an earlier call
                    // do not leak into this union.
                    if (isFirstCount)
                    {
                        LeftMargin =  Left;
                        RightMargin = Right;
                        TopMargin = Top;
                        BottomMargin = Bottom;
                        isFirstCount = false;
                    }

                    // Each item then widens the union: boxes (0,0)-(100,50) and (80,40)-(200,90)
                    // give (0,0)-(200,90).
                    LeftMargin = Math.Min(Left, LeftMargin);
                    RightMargin = Math.Max(Right, RightMargin);
                    TopMargin = Math.Min(Top, TopMargin);
                    BottomMargin = Math.Max(Bottom, BottomMargin);

                });

                // A union with all edges at zero, or with zero width or height, is not passed on,
                // so MultiObjectAlign only gets a rect with nonzero width and height.
                if (LeftMargin != 0.0 || RightMargin != 0.0 || TopMargin != 0.0 || BottomMargin != 0.0)
                {
                    double width = RightMargin - LeftMargin;
                    double height = BottomMargin - TopMargin;
                    if (width != 0.0 && height != 0.0)
                    {
                        rect = new Rect(LeftMargin, TopMargin, width, height);
                        AlignStrategy.MultiObjectAlign(designerItems, rect, direction);
                    }
                }
            }

        }
    }
}
