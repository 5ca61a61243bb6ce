/*
 * Picks the resize cursor for a handle of a rotatable item. The bound value is read as a
 * whole-number angle in degrees, and the converter parameter names the handle. Together they
 * select one of four sizing cursors. Every handle uses the same angle bands, and each handle pair
 * maps those bands to its own order of the four cursors, so the cursor turns with the item.
 * Conversion runs one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.Core.Converters
{
    /// <summary>
    /// 根据角度控制光标
    /// </summary>
    public class ItemThumbCursorConverter : IValueConverter
    {
        /// <summary>
        /// Returns a Cursor object. If the value is null, or the parameter text is none of the
        /// eight handle names, the result stays at the SizeNS default set below.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Cursor cursor = Cursors.SizeNS;
            if (value != null)
            {
                // The value is turned into text and parsed as an integer, so a bound number or
                // numeric string such as "45" works, but text with a decimal part makes int.Parse
                // throw.
                int angle = int.Parse(value.ToString());
                switch (parameter.ToString())
                {
                    case "Left":
                    case "Right":
                        // The bands are checked in order: 0–30, 150–210 and 330–359 count as
                        // unrotated or half-turned; 75–105 and 255–285 as quarter-turned; 31–74
                        // and 211–254 as one diagonal; 106–149 and 286–329 as the other. The
                        // inclusive and exclusive bounds meet, so each integer from 0 to 359 lands
                        // in exactly one band. For example, a Left handle at 90 degrees gets
                        // SizeNS, and at 45 it gets SizeNWSE.
                        if ((angle >= 0 && angle <= 30) || (angle >= 330 && angle <= 359) || (angle >= 150 && angle <= 210))
                        {
                            cursor = Cursors.SizeWE;
                        }
                        else if ((angle >= 75 && angle <= 105) || (angle >= 255 && angle <= 285))
                        {
                            cursor = Cursors.SizeNS;
                        }
                        else if (angle > 30 && angle < 75 || angle > 210 && angle < 255)
                        {
                            cursor = Cursors.SizeNWSE;
                        }
                        else if (angle > 105 && angle < 150 || angle > 285 && angle < 330)
                        {
                            cursor = Cursors.SizeNESW;
                        }
                        else
                        {
                            // Reached only for angles below 0 or above 359, such as 360 or -15,
                            // which get the same cursor as the unrotated band.
                            cursor = Cursors.SizeWE;
                        }
                        break;
                    case "Top":
                    case "Bottom":
                        // Top and Bottom use the Left/Right bands with horizontal and vertical
                        // swapped and the two diagonals swapped, so at 45 degrees they give
                        // SizeNESW.
                        if ((angle >= 0 && angle <= 30) || (angle >= 330 && angle <= 359) || (angle >= 150 && angle <= 210))
                        {
                            cursor = Cursors.SizeNS;
                        }
                        else if ((angle >= 75 && angle <= 105) || (angle >= 255 && angle <= 285))
                        {
                            cursor = Cursors.SizeWE;
                        }
                        else if (angle > 30 && angle < 75 || angle > 210 && angle < 255)
                        {
                            cursor = Cursors.SizeNESW;
                        }
                        else if (angle > 105 && angle < 150 || angle > 285 && angle < 330)
                        {
                            cursor = Cursors.SizeNWSE;
                        }
                        else
                        {
                            cursor = Cursors.SizeNS;
                        }
                        break;
                    case "LeftTop":
                    case "RightBottom":
                        // These corners start from SizeNWSE, switch to the other diagonal at a
                        // quarter turn, and take straight cursors in the in-between bands; for
                        // example, LeftTop at 60 degrees gives SizeNS.
                        if ((angle >= 0 && angle <= 30) || (angle >= 330 && angle <= 359) || (angle >= 150 && angle <= 210))
                        {
                            cursor = Cursors.SizeNWSE;
                        }
                        else if ((angle >= 75 && angle <= 105) || (angle >= 255 && angle <= 285))
                        {
                            cursor = Cursors.SizeNESW;
                        }
                        else if (angle > 30 && angle < 75 || angle > 210 && angle < 255)
                        {
                            cursor = Cursors.SizeNS;
                        }
                        else if (angle > 105 && angle < 150 || angle > 285 && angle < 330)
                        {
                            cursor = Cursors.SizeWE;
                        }
                        else
                        {
                            cursor = Cursors.SizeNWSE;
                        }
                        break;
                    case "RightTop":
                    case "LeftBottom":
                        // The opposite corner pair is SizeNESW when unrotated, SizeNWSE at a
                        // quarter turn, and SizeWE or SizeNS in the two diagonal bands.
                        if ((angle >= 0 && angle <= 30) || (angle >= 330 && angle <= 359) || (angle >= 150 && angle <= 210))
                        {
                            cursor = Cursors.SizeNESW;
                        }
                        else if ((angle >= 75 && angle <= 105) || (angle >= 255 && angle <= 285))
                        {
                            cursor = Cursors.SizeNWSE;
                        }
                        else if (angle > 30 && angle < 75 || angle > 210 && angle < 255)
                        {
                            cursor = Cursors.SizeWE;
                        }
                        else if (angle > 105 && angle < 150 || angle > 285 && angle < 330)
                        {
                            cursor = Cursors.SizeNS;
                        }
                        else
                        {
                            cursor = Cursors.SizeNESW;
                        }
                        break;
                }
            }
            return cursor;
        }

        /// <summary>
        /// Turning a cursor back into an angle is not supported, so bindings using this converter
        /// must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
