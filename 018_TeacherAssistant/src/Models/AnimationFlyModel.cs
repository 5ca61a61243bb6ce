/*
 * Holds the settings for one fly animation: an untyped argument, two enum choices and a horizontal
 * value that defaults to 0. The constructor leaves ImgSource null for callers to set.
 */
using System.Windows.Media;

namespace TeacherAssistant.Models
{
    public class AnimationFlyModel
    {
        public object Arg1 { get; set; }
        public ImageSource ImgSource { get; set; }
        public AnimationFlyEnum AEnum { get; set; }
        public AnimationTypeEnum TypeEnum { get; set; }
        public double HorizontalSet { get; set; }
        public AnimationFlyModel(object o, AnimationFlyEnum aEnum, AnimationTypeEnum typeEnum, double horizontalSet = 0)
        {
            this.Arg1 = o;
            this.AEnum = aEnum;
            this.TypeEnum = typeEnum;
            this.HorizontalSet = horizontalSet;
        }
    }
}
