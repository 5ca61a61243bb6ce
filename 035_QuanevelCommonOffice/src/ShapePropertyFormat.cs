/*
 * Turns shape and text-range geometry from slide points into a target coordinate space, using
 * fixed scale factors and offsets per axis. Format builds a ShapePropertys for a shape.
 * GetTextRangePropertys derives a padded text box from such a result, working on a copy so the
 * shape's values are left unchanged.
 */
namespace Quanevel.Common.Office
{
    using Microsoft.Office.Interop.PowerPoint;
    using System;

    public class ShapePropertyFormat
    {
        private readonly double OffsetX;

        private readonly double OffsetY;

        private readonly double xScale = 1;

        private readonly double yScale = 1;

        public ShapePropertyFormat(double xScale, double yScale, double offsetX, double offsetY)
        {
            this.xScale = xScale;
            this.yScale = yScale;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public ShapePropertys Format(Shape shape, Slide slide)
        {
            ShapePropertys shapeProperty = new ShapePropertys();
            // Positions are scaled and then offset, while sizes are only scaled. Left 100 with
            // xScale 2 and OffsetX 10 gives 210, and Width 50 gives 100.
            shapeProperty.Top = shape.Top * yScale + OffsetY;
            shapeProperty.Left = shape.Left * xScale + OffsetX;
            shapeProperty.Height = shape.Height * yScale ;
            shapeProperty.Width = shape.Width * xScale ;
            shapeProperty.SlideIndex = slide.SlideIndex;
            shapeProperty.ZOrderPosition = shape.ZOrderPosition;

            // Group shapes keep their rotation. A failure while reading or resetting rotation is
            // ignored, leaving Rotation at 0 or at the value already read. The reset changes the
            // shape in the open presentation, not just the returned properties.
            if (shape.Type != Microsoft.Office.Core.MsoShapeType.msoGroup && shape.Rotation != 0)
            {
                try
                {
                    shapeProperty.Rotation = shape.Rotation;
                    shape.Rotation = 0;// 用于解决content.html的中Rotation二次旋转的问题，wps不处理
                }
                catch
                {
                }
            }

            return shapeProperty;
        }

        public ShapePropertys GetTextRangePropertys(ShapePropertys pro, TextRange range)
        {
            int TextPadding = 5;
            var newPro = pro.DeepClone();
            // Text width gets 5 points of padding on each side and is capped at the shape's width.
            // BoundWidth 100 with xScale 1 gives 110, which is cut to 80 for an 80-wide shape.
            // Height has no cap.
            newPro.Width = range.BoundWidth * xScale + TextPadding * 2;
            if (newPro.Width > pro.Width)
            {
                newPro.Width = pro.Width;
            }
            // Height and Top use yScale, matching the shape's vertical scaling.
            newPro.Height = range.BoundHeight * yScale + TextPadding * 2;
            // Left moves the text bound 8 points left before scaling, and both Left and Top then
            // move outward by the padding.
            newPro.Left = (range.BoundLeft - 8) * xScale + OffsetX - TextPadding;
            newPro.Top = (range.BoundTop) * yScale + OffsetY - TextPadding;
            return newPro;
        }
    }

    /// <summary>
    /// Shape Proprty
    /// </summary>
    public class ShapePropertys
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        public int SlideIndex { get; set; }

        public int ZOrderPosition { get; set; }

        public float Rotation { get; set; }

        public ShapePropertys DeepClone()
        {
            return new ShapePropertys
            {
                Height = this.Height,
                Width = this.Width,
                SlideIndex = this.SlideIndex,
                ZOrderPosition= this.ZOrderPosition,
                Rotation = this.Rotation,
                Left = this.Left,
                Top = this.Top
            };
        }

    }
}
