/*
 * Turns a color bound from the pen control into the pack URI string of its normal-state swatch
 * image. The value's ToString, which for a Color is an #AARRGGBB string, picks one of three paths,
 * and anything else falls back to the red image.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Ink;

namespace MireRa.InkBoard.Converts
{
  public   class ColorToImageConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter,
        CultureInfo culture)
        {
            string bingdingStr = value.ToString();            
            string str = "";
            // Matching is exact on the whole string, so a color that differs in one channel, e.g.
            // FromRgb(255, 17, 1) giving #FFFF1101, lands in the default branch.
            switch (bingdingStr)
            {
                case "#FFFF1100":
                    {
                        // #FFFF1100 is FromRgb(255, 17, 0) with full alpha, which is both the
                        // control's default and its red tag.
                        str = "/MireRa.InkBoard;component/Images/DrawPen/玻璃板/颜色-红.png";                       
                        break;
                    }
                case "#FFFFCB06":                   
                    {
                        str = "/MireRa.InkBoard;component/Images/DrawPen/玻璃板/颜色-黄.png";                        
                        break;
                    }
                case "#FF007AFF":                   
                    {
                        str ="/MireRa.InkBoard;component/Images/DrawPen/玻璃板/颜色-蓝.png";                        
                        break;
                    }
                default:
                    {
                        str ="/MireRa.InkBoard;component/Images/DrawPen/玻璃板/颜色-红.png";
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
