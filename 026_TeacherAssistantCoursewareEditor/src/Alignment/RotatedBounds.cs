using System;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// 旋转后元素在画布上占的矩形
    /// </summary>
    public static class RotatedBounds
    {
        /// <summary>
        /// 元素左上角 (left, top)、大小 width x height，绕 (originX, originY)（相对大小的比例）旋转 angle 度后的外接矩形
        /// </summary>
        public static Rect Get(double left, double top, double width, double height, double angle, double originX = 0.5, double originY = 0.5)
        {
            left = double.IsNaN(left) ? 0 : left;
            top = double.IsNaN(top) ? 0 : top;
            if (angle % 360 == 0)
            {
                return new Rect(left, top, width, height);
            }
            double radians = angle * Math.PI / 180;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            double cx = width * originX;
            double cy = height * originY;
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            double[] xs = { 0, width, width, 0 };
            double[] ys = { 0, 0, height, height };
            for (int i = 0; i < 4; i++)
            {
                double x = cx + (xs[i] - cx) * cos - (ys[i] - cy) * sin;
                double y = cy + (xs[i] - cx) * sin + (ys[i] - cy) * cos;
                minX = Math.Min(minX, x);
                minY = Math.Min(minY, y);
                maxX = Math.Max(maxX, x);
                maxY = Math.Max(maxY, y);
            }
            return new Rect(left + minX, top + minY, maxX - minX, maxY - minY);
        }
    }
}
