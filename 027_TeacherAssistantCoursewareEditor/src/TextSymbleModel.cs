/*
 * Holds the bullet choices as fixed display strings, the word for none plus five symbol
 * characters, read through static fields without an instance.
 */
namespace TeacherAssistant.CoursewareEditor.Model
{
    public class TextSymbleModel
    {
        public static readonly string None = "无";//没有项目符号
        public static readonly string SolidCircle = "●";//实心圆圈
        public static readonly string Edge = "◆";//菱形
        public static readonly string SolidSquares = "▪";//实心方块
        public static readonly string HollowTriangle = "▹";//空心三角号
        public static readonly string HollowSquares = "□";//空心方框
    }
}
