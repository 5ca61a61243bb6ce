/*
 * Does the same mapping as the normal-state converter but returns the pressed, selected variant of
 * each swatch image, so the chosen color can be shown with a distinct image. The color string
 * selects the path, and unknown values fall back to the selected red image.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Ink;

namespace MireRa.InkBoard.Converts
{
   public class ColorToPressImageConverter : IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter,
        CultureInfo culture)
        {
            string bingdingStr = value.ToString();
            string str = "";
            switch (bingdingStr)
            {
                // These keys must stay in step with the RGB values in PenColorControl, e.g.
                // 255,203,6 formats as #FFFFCB06; changing only one side sends that color to the
                // default branch.
                case "#FFFF1100":
                    {
                        str ="/MireRa.InkBoard;component/Images/DrawPen/玻璃板/颜色-选中红.png";                      
                        break;
                    }
                case "#FFFFCB06":                    
                    {
                        str = "/MireRa.InkBoard;component/Images/DrawPen/玻璃板/颜色-选中黄.png";                        
                        break;
                    }
                case "#FF007AFF":                    
                    {
                        str = "/MireRa.InkBoard;component/Images/DrawPen/玻璃板/颜色-选中蓝.png";                        
                        break;
                    }
                default:
                    {
                        str = "/MireRa.InkBoard;component/Images/DrawPen/玻璃板/颜色-选中红.png";
                        break;
                    }                
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
        CultureInfo culture)
        {
            return (Visibility)value == Visibility.Visible;
        }


    }
}
