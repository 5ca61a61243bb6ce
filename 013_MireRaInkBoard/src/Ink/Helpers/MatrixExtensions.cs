using System;
using System.Windows;
using System.Windows.Media;

namespace MireRa.Ink.Helpers
{
    public static class MatrixExtensions
    {
        /// <summary>
        /// 以 center 为中心缩放后的矩阵（Matrix 是值类型，结果以返回值给出）
        /// </summary>
        public static Matrix ScaleAt(this Matrix matrix, double scaleX, double scaleY, Point center)
        {
            matrix.ScaleAt(scaleX, scaleY, center.X, center.Y);
            return matrix;
        }

        /// <summary>
        /// 横向的缩放倍数：变换后 X 单位向量的长度，旋转不改变它
        /// </summary>
        public static double GetScale(this Matrix matrix)
        {
            return Math.Sqrt(matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12);
        }

        /// <summary>
        /// 旋转角（度），在 -180 到 180 之间，顺时针为正（WPF 的 Y 轴向下）
        /// </summary>
        public static double GetAngle(this Matrix matrix)
        {
            return Math.Atan2(matrix.M12, matrix.M11) * 180.0 / Math.PI;
        }
    }
}
