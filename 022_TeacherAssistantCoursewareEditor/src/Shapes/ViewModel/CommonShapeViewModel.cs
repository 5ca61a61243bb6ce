using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Model.Shape;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel
{
    /// <summary>
    /// Data of a closed shape: its outline (ShapeModel.ShapeGraph, drawn in a 100 x 100 box and
    /// stretched to the item) and the share of the shape the text may use (the coefficients).
    /// </summary>
    public class CommonShapeViewModel
    {
        private CommonShapeDataModel shapeModel = new CommonShapeDataModel();
        public CommonShapeDataModel ShapeModel
        {
            get { return shapeModel; }
            set { shapeModel = value; }
        }

        public DesignerItem Item { get; set; }

        public double WidthCoefficient = 1;
        public double HeightCoefficient = 1;
        public double LeftCoefficient = 0;
        public double TopCoefficient = 0;

        /// <summary>
        /// Builds the outline of the named shape and the text area inside it.
        /// </summary>
        public void CreateNormalPath(string shapeName)
        {
            string data;
            switch (shapeName)
            {
                case "圆形":
                case "椭圆":
                    data = "M 50,0 A 50,50 0 1 1 50,100 A 50,50 0 1 1 50,0 Z";
                    SetTextArea(0.15, 0.15, 0.7, 0.7);
                    break;
                case "圆角矩形":
                    data = "M 10,0 L 90,0 A 10,10 0 0 1 100,10 L 100,90 A 10,10 0 0 1 90,100 L 10,100 A 10,10 0 0 1 0,90 L 0,10 A 10,10 0 0 1 10,0 Z";
                    SetTextArea(0.05, 0.05, 0.9, 0.9);
                    break;
                case "等腰直角三角形":
                case "正三角形":
                    data = "M 50,0 L 100,100 L 0,100 Z";
                    SetTextArea(0.25, 0.5, 0.5, 0.5);
                    break;
                case "直角三角形":
                    data = "M 0,0 L 100,100 L 0,100 Z";
                    SetTextArea(0.05, 0.5, 0.5, 0.5);
                    break;
                case "正五边形":
                    data = RegularPolygon(5, false);
                    SetTextArea(0.2, 0.25, 0.6, 0.6);
                    break;
                case "正六边形":
                    data = "M 25,0 L 75,0 L 100,50 L 75,100 L 25,100 L 0,50 Z";
                    SetTextArea(0.2, 0.1, 0.6, 0.8);
                    break;
                case "五角星形":
                    data = RegularPolygon(5, true);
                    SetTextArea(0.3, 0.35, 0.4, 0.4);
                    break;
                default:
                    // 正方形, 矩形 and any other name: the full box.
                    data = "M 0,0 L 100,0 L 100,100 L 0,100 Z";
                    SetTextArea(0.05, 0.05, 0.9, 0.9);
                    break;
            }
            ShapeModel.ShapeGraph = Geometry.Parse(data);
        }

        private void SetTextArea(double left, double top, double width, double height)
        {
            LeftCoefficient = left;
            TopCoefficient = top;
            WidthCoefficient = width;
            HeightCoefficient = height;
        }

        /// <summary>Regular polygon (or star) with its top vertex at (50,0) inside the 100 x 100 box.</summary>
        private static string RegularPolygon(int corners, bool star)
        {
            int points = star ? corners * 2 : corners;
            string data = "";
            for (int i = 0; i < points; i++)
            {
                double radius = (star && i % 2 == 1) ? 20 : 50;
                double angle = -Math.PI / 2 + i * 2 * Math.PI / points;
                double x = 50 + radius * Math.Cos(angle);
                double y = 50 + radius * Math.Sin(angle);
                data += (i == 0 ? "M " : " L ") + x.ToString("0.##", CultureInfo.InvariantCulture) + "," + y.ToString("0.##", CultureInfo.InvariantCulture);
            }
            return data + " Z";
        }
    }
}
