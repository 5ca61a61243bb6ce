/*
 * Gives the NAME of a Privince, City, Area or School record for display in a combo box. The case
 * is chosen by matching value.ToString() against full type names.
 */
using System;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.DAL;

namespace TeacherAssistant.CoursewareEditor.Converters
{
    class ScreeningComboBoxItemConverter : IValueConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="value">目标</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value is passed through unchanged.
            if (value == null)
            {
                return value;
            }
            try
            {
                // The match depends on the exact text ToString returns for each type. Any other
                // text gives null.
                switch (value.ToString())
                {
                    case "TeacherAssistant.CoursewareEditor.DAL.Privince":
                        Privince privince = (Privince)value;
                        return privince.NAME;
                    case "TeacherAssistant.CoursewareEditor.DAL.City":
                        City city = (City)value;
                        return city.NAME;
                    case "TeacherAssistant.CoursewareEditor.DAL.Area":
                        Area area = (Area)value;
                        return area.NAME;
                    case "TeacherAssistant.CoursewareEditor.DAL.School":
                        School school = (School)value;
                        return school.NAME;
                    default:
                        return null;
                }
            }
            catch (Exception)
            {
                // A failed cast, e.g. a different type whose ToString matches one of the names,
                // also gives null.
                return null;
            }
        }

        /// <summary>
        /// 此功能未实现
        /// </summary>
        /// <param name="value">目标</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>false</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back always gives false, whatever the input.
            return false;
        }
    }
}
