/*
 * Describes one box of a page layout: its size and position, control type, order index, font
 * settings and alignment, plus a flag per attribute saying whether it differs from a reference.
 * CompareInfo sets those flags by comparing this instance with another. CopyChanged copies another
 * instance's flags and only the flagged attributes, and CopyAll copies everything. Horizontal
 * alignment is kept both as an integer and, through HorAlignToTextAlign, as the font's
 * TextAlignment, which the HorAlign setter keeps in step.
 */
using System.Windows;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Model.PlateControls;

namespace TeacherAssistant.CoursewareEditor.Model.Themes
{
    public class ThemePlateModel
    {
        PlateControlType plateType;
        FontModel textFont;
        //自定义大小宽度
        double width;
        //自定义大小高度
        double height;
        //自定义位置左边像素值
        double left;
        //自定义位置上边像素值
        double top;
        bool isSizeChanged;
        bool isLocationChanged;
        bool isFontSizeChanged;
        bool isFontColorChanged;
        bool isFontFamilyChanged;
        bool isHorAlignChanged;
        bool isVerAlignChanged;
        /// <summary>
        /// Stays -1 for instances made with the parameterless constructor until PlateIndex is set.
        /// </summary>
        int plateIndex = -1;
        int horAlign;
        int verAlign;
        public ThemePlateModel()
        {
        }

        public ThemePlateModel(double width, double height, double left,double top, PlateControlType plateType,int index, int fontSize = 0, FontFamily fontFamily = null, SolidColorBrush fontColor = null, int horizontalAlignment = 0, int verticalAlignment = 0)
        {
            Width = width;
            Height = height;
            Left = left;
            Top = top;
            PlateType = plateType;
            PlateIndex = index;
            // Chained assignment stores the same size as both the base and the current font size;
            // the family is handled the same way on the next line.
            TextFont.BaseFontSize=TextFont.FontSize = fontSize;
            TextFont.BaseFontFamily = TextFont.FontFamily = fontFamily;
            TextFont.FontForeground = fontColor;
            HorAlign = horizontalAlignment;
            VerAlign = verticalAlignment;
        }
        /// <summary>
        /// 复制视图类属性，宽高，坐标，对齐等
        /// </summary>
        /// <param name="temp">目标</param>
        /// <returns></returns>
        public ThemePlateModel CopyAll(ThemePlateModel temp)
        {
            Width = temp.Width;
            Height = temp.Height;
            Left = temp.Left;
            Top = temp.Top;
            PlateType = temp.PlateType;
            PlateIndex = temp.PlateIndex;
            // The source's current size and family become both base and current here; the source's
            // BaseFontSize and BaseFontFamily are not read.
            TextFont.BaseFontSize= TextFont.FontSize = temp.TextFont.FontSize;
            TextFont.BaseFontFamily=TextFont.FontFamily =temp.TextFont.FontFamily;
            TextFont.FontForeground = temp.TextFont.FontForeground;
            TextFont.FontAlign = temp.TextFont.FontAlign;
            // Runs after the FontAlign copy above, so the alignment finally held is the one
            // derived from temp.HorAlign, not temp's FontAlign.
            HorAlign = temp.HorAlign;
            VerAlign = temp.VerAlign;
            IsSizeChanged = temp.IsSizeChanged;
            IsLocationChanged = temp.IsLocationChanged;
            IsFontSizeChanged = temp.IsFontSizeChanged;
            IsFontColorChanged = temp.IsFontColorChanged;
            IsFontFamilyChanged = temp.IsFontFamilyChanged;
            IsHorAlignChanged = temp.IsHorAlignChanged;
            IsVerAlignChanged = temp.IsVerAlignChanged;
            return this;
        }

        /// <summary>
        /// Maps the integer alignment to WPF TextAlignment values by swapping 1 and 2. 0 stays 0
        /// (Left), 1 gives 2 (Center), 2 gives 1 (Right) and 3 stays 3 (Justify); anything below 0
        /// or above 3, such as 5, gives 3.
        /// </summary>
        public static int HorAlignToTextAlign(int index)
        {
            if (index < 0 || index > 3)//若小于0 3
                return 3;
            else if (index == 1) //居中 为2
                return 2;
            else if (index == 2) //右对齐 为1
                return 1;
            else
                return index;
        }
        /// <summary>
        /// 当恢复各元素原始大小对齐等是用于判断是否更改过
        /// </summary>
        /// <param name="temp">判断与那个元素进行比较</param>
        /// <returns></returns>
        public ThemePlateModel CompareInfo(ThemePlateModel temp)
        {
            // A reference of another control type yields null and sets no flag.
            if (temp.PlateType != plateType)
                return null;
            // Font attributes are compared, as strings, only for text boxes; image and media boxes
            // are compared only on position and size.
            if (PlateType == PlateControlType.Content || PlateType == PlateControlType.SubTitle || PlateType == PlateControlType.Title)
            {
                if (temp.TextFont.FontFamily.ToString() != TextFont.FontFamily.ToString())
                {
                    // Flags are only raised here, never cleared, so a flag set by an earlier call
                    // or copy stays true even when the values now match. IsVerAlignChanged is
                    // never touched.
                    IsFontFamilyChanged = true;
                }
                if (temp.TextFont.FontForeground.ToString() != TextFont.FontForeground.ToString())
                {
                    IsFontColorChanged = true;
                }
                if (temp.TextFont.FontSize.ToString() != TextFont.FontSize.ToString())
                {
                    IsFontSizeChanged = true;
                }
                // Horizontal alignment is judged through the derived FontAlign, so HorAlign values
                // 3 and 5, which both map to Justify, count as unchanged.
                if (temp.TextFont.FontAlign.ToString() != TextFont.FontAlign.ToString())
                {
                    IsHorAlignChanged = true;
                }
            }
            // A difference in either coordinate raises one flag for the pair, and CopyChanged then
            // copies Left and Top together.
            if (temp.Left != Left || temp.Top != Top)
            {
                IsLocationChanged = true;
            }
            if (temp.Width != Width || temp.Height != Height)
            {
                IsSizeChanged = true;
            }
            return this;
        }

        public ThemePlateModel CopyChanged(ThemePlateModel temp)
        {//需要修改已经确定需要修改的
            // The flags are copied first because the branches below read this instance's freshly
            // copied flags, not its earlier ones.
            IsSizeChanged = temp.IsSizeChanged;
            IsLocationChanged = temp.IsLocationChanged;
            IsFontSizeChanged = temp.IsFontSizeChanged;
            IsFontColorChanged = temp.IsFontColorChanged;
            IsFontFamilyChanged = temp.IsFontFamilyChanged;
            IsHorAlignChanged = temp.IsHorAlignChanged;
            IsVerAlignChanged = temp.IsVerAlignChanged;
            PlateType = temp.PlateType;
            if (IsSizeChanged)
            {
                Width = temp.Width;
                Height = temp.Height;
            }
            if (IsLocationChanged)
            {
                Left = temp.Left;
                Top = temp.Top;
            }
            if (IsFontSizeChanged)
            {
                // Only the current size is replaced; BaseFontSize, like BaseFontFamily below,
                // keeps this instance's value.
                TextFont.FontSize = temp.TextFont.FontSize;
            }
            if (IsFontFamilyChanged)
            {
                TextFont.FontFamily = temp.TextFont.FontFamily;
            }
            if (IsFontColorChanged)
            {
                TextFont.FontForeground = temp.TextFont.FontForeground;
            }
            if (IsHorAlignChanged)
            {
                // Goes through the setter, so TextFont.FontAlign follows the copied alignment.
                HorAlign = temp.HorAlign;
            }
            if (IsVerAlignChanged)
            {
                VerAlign = temp.VerAlign;
            }
            return this;
        }

        public PlateControlType PlateType
        {
            get { return plateType; }
            set { plateType = value; }
        }

        public int PlateIndex
        {
            get { return plateIndex; }
            set { plateIndex = value; }
        }

        public FontModel TextFont
        {
            get
            {
                // Created on first access, so TextFont never returns null; assigning null just
                // makes the next read create a fresh FontModel. The constructors rely on this when
                // they write font fields.
                if (textFont == null)
                    textFont = new FontModel();
                return textFont;
            }
            set { textFont = value; }
        }
        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        public double Left
        {
            get { return left; }
            set { left = value; }
        }

        public int HorAlign
        {
            get { return horAlign; }
            set
            {
                horAlign = value;
                TextFont.FontAlign = (TextAlignment)HorAlignToTextAlign(horAlign);
            }
        }

        public int VerAlign
        {
            get { return verAlign; }
            set { verAlign = value; }
        }

        public double Top
        {
            get { return top; }
            set { top = value; }
        }

        public bool IsSizeChanged
        {
            get { return isSizeChanged; }
            set { isSizeChanged = value; }
        }

        public bool IsLocationChanged
        {
            get { return isLocationChanged; }
            set { isLocationChanged = value; }
        }

        public bool IsFontSizeChanged
        {
            get { return isFontSizeChanged; }
            set { isFontSizeChanged = value; }
        }

        public bool IsFontColorChanged
        {
            get { return isFontColorChanged; }
            set { isFontColorChanged = value; }
        }

        public bool IsFontFamilyChanged
        {
            get { return isFontFamilyChanged; }
            set { isFontFamilyChanged = value; }
        }

        public bool IsHorAlignChanged
        {
            get { return isHorAlignChanged; }
            set { isHorAlignChanged = value; }
        }

        public bool IsVerAlignChanged
        {
            get { return isVerAlignChanged; }
            set { isVerAlignChanged = value; }
        }
    }
}
