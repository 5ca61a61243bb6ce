/*
 * Option objects that hold each effect's settings as enum values, plus lookups that turn some of
 * those enums into Chinese display labels. Each option class below stores one to three enums, sets
 * defaults in its constructor and overrides GetEnumValue to return the member names, comma-joined
 * when there are several. The base GetEnumValue returns null, which is what a caller gets for an
 * option type without an override.
 */
using System;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions
{
    /// <summary>
    /// 效果选项基类
    /// </summary>
    public class EffectOptionsBase
    {
        public virtual string GetEnumValue()
        {
            // Null, not an empty string, is the result for options with nothing to report, so
            // callers must handle null.
            return null;
        }
    }

    /// <summary>
    /// 效果选项扩展方法
    /// 用于获取EffectOptions的中文字符串
    /// </summary>
    public static class EffectOptionsExpansion
    {
        /// <summary>
        /// 根据方向枚举项（八个方向）获取相应的中文字符串
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static string ToString(this EightDirectionEnum direction)
        {
            // Maps each direction to its Chinese label; an undefined value, such as an
            // out-of-range integer cast to the enum, falls back to the Bottom label. An enum's own
            // instance ToString takes precedence over an extension method of the same name, so
            // direction.ToString() calls Enum.ToString, and this mapping is reached as
            // EffectOptionsExpansion.ToString(direction).
            switch (direction)
            {
                case EightDirectionEnum.Bottom:
                    return "自底部";
                case EightDirectionEnum.Left:
                    return "自左侧";
                case EightDirectionEnum.LeftBottom:
                    return "自左下部";
                case EightDirectionEnum.LeftTop:
                    return "自左上部";
                case EightDirectionEnum.Right:
                    return "自右侧";
                case EightDirectionEnum.RightBottom:
                    return "自右下部";
                case EightDirectionEnum.RightTop:
                    return "自右上部";
                case EightDirectionEnum.Top:
                    return "自顶部";
                default:
                    return "自底部";
            }
        }

        /// <summary>
        /// 根据升降枚举项获取相应的中文字符串
        /// </summary>
        /// <param name="floatEffect"></param>
        /// <returns></returns>
        public static string ToString(this FloatEffectEnum floatEffect)
        {
            // Any value other than the two named members gets the Floating label, the same as the
            // default case.
            switch (floatEffect)
            {
                case FloatEffectEnum.Floating:
                    return "上浮";
                case FloatEffectEnum.FloatDownward:
                    return "下浮";
                default:
                    return "上浮";
            }
        }

        /// <summary>
        /// 根据旋转的方向枚举项获取相应的中文字符串
        /// </summary>
        /// <param name="rotation"></param>
        /// <returns></returns>
        public static string ToString(this RotationDirection rotation)
        {
            // Unknown values fall back to the Clockwise label, which is also the direction
            // TopRotationEffectoption starts with.
            switch (rotation)
            {
                case RotationDirection.Clockwise:
                    return "顺时针";
                case RotationDirection.Anticlockwise:
                    return "逆时针";
                default:
                    return "顺时针";
            }
        }

        /// <summary>
        /// 根据旋转的圈数枚举项获取相应的中文字符串
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string ToString(this RotaionCount count)
        {
            // Any count outside the four named members falls back to the Quarter label, which is
            // also TopRotationEffectoption's default count.
            switch (count)
            {
                case RotaionCount.Quarter:
                    return "四分之一旋转";
                case RotaionCount.Half:
                    return "半旋转";
                case RotaionCount.Whole:
                    return "完全旋转";
                case RotaionCount.Two:
                    return "旋转两周";
                default:
                    return "四分之一旋转";
            }
        }
    }


    /// <summary>
    /// 八个方向单击按钮效果选项
    /// </summary>
    public class EightDirectionForOutEffectOption : EffectOptionsBase
    {
        private EightDirectionForOutEnum _eightDirOutEnum;

        /// <summary>
        /// 效果参数枚举
        /// </summary>
        public EightDirectionForOutEnum EightDirOutEnum
        {
            get { return _eightDirOutEnum; }
            set { _eightDirOutEnum = value; }
        }

        /// <summary>
        /// 八个方向单击按钮效果选项
        /// </summary>
        public EightDirectionForOutEffectOption()
            : base()
        {
            _eightDirOutEnum = EightDirectionForOutEnum.ToBottom;
        }

        public override string GetEnumValue()
        {
            // Enum.GetName returns the member name, or null when the stored value is not a defined
            // member, for example after an out-of-range integer is cast in.
            return System.Enum.GetName(this._eightDirOutEnum.GetType(), this._eightDirOutEnum);
        }
    }

    /// <summary>
    /// 四个方向擦除单击按钮效果效果选项
    /// </summary>
    public class EraseEffectForOutOption : EffectOptionsBase
    {
        private FourDirectionForOutEnum _fourDir;

        /// <summary>
        /// 效果参数枚举
        /// </summary>
        public FourDirectionForOutEnum FourDir
        {
            get { return _fourDir; }
            set { _fourDir = value; }
        }

        /// <summary>
        /// 四个方向擦除单击按钮效果效果选项
        /// </summary>
        public EraseEffectForOutOption()
            : base()
        {
            // Until FourDir is set, GetEnumValue returns "ToBottom".
            _fourDir = FourDirectionForOutEnum.ToBottom;
        }

        public override string GetEnumValue()
        {
            return System.Enum.GetName(this._fourDir.GetType(), this._fourDir);
        }
    }

    /// <summary>
    /// 缩放效果选项
    /// </summary>
    public class EraseEffectOption : EffectOptionsBase
    {
        private FourDirectionEnum _fourDir;

        /// <summary>
        /// 效果参数枚举
        /// </summary>
        public FourDirectionEnum FourDir
        {
            get { return _fourDir; }
            set { _fourDir = value; }
        }

        /// <summary>
        /// 缩放效果选项
        /// </summary>
        public EraseEffectOption()
            : base()
        {
            // This option uses FourDirectionEnum, whose default is FromBottom, not the ForOut enum
            // of EraseEffectForOutOption.
            _fourDir = FourDirectionEnum.FromBottom;
        }

        public override string GetEnumValue()
        {
            return System.Enum.GetName(this._fourDir.GetType(), this._fourDir);
        }
    }

    /// <summary>
    /// 渐变+缩放效果选项
    /// </summary>
    public class FadeZoomEffectOption : EffectOptionsBase
    {
        private ZoomCenterEnum _zoomCenter;

        /// <summary>
        /// 渐变+缩放效果选项
        /// </summary>
        public ZoomCenterEnum ZoomCenter
        {
            get { return _zoomCenter; }
            set { _zoomCenter = value; }
        }

        /// <summary>
        /// 渐变+缩放效果选项
        /// </summary>
        public FadeZoomEffectOption()
            : base()
        {
            // A new option reports "Self" from GetEnumValue.
            _zoomCenter = ZoomCenterEnum.Self;
        }

        public override string GetEnumValue()
        {
            return System.Enum.GetName(this._zoomCenter.GetType(), this._zoomCenter);
        }
    }

    /// <summary>
    /// 上浮效果选项
    /// </summary>
    public class FloatEffectOption : EffectOptionsBase
    {
        private FloatOptionEnum _floatOption;

        /// <summary>
        /// 效果参数枚举
        /// </summary>
        public FloatOptionEnum FloatOption
        {
            get { return _floatOption; }
            set { _floatOption = value; }
        }

        /// <summary>
        /// 上浮效果选项
        /// </summary>
        public FloatEffectOption()
            : base()
        {
            // A new option reports "Up" from GetEnumValue.
            _floatOption = FloatOptionEnum.Up;
        }

        public override string GetEnumValue()
        {
            return System.Enum.GetName(this._floatOption.GetType(), this._floatOption);
        }
    }

    /// <summary>
    /// 形状效果选项
    /// </summary>
    public class ShapeEffectOption : EffectOptionsBase
    {
        private ZoomDirectionEnum _zoomDir;

        /// <summary>
        /// The zoom direction and shape are kept separately and both appear in GetEnumValue.
        /// </summary>
        private ShapeTypeEnum _shapeType;

        /// <summary>
        /// 放大缩小选项枚举
        /// </summary>
        public ZoomDirectionEnum ZoomDir
        {
            get { return _zoomDir; }
            set { _zoomDir = value; }
        }

        /// <summary>
        /// 形状的类型枚举
        /// </summary>
        public ShapeTypeEnum ShapeType
        {
            get { return _shapeType; }
            set { _shapeType = value; }
        }

        /// <summary>
        /// 形状效果选项
        /// </summary>
        public ShapeEffectOption()
            : base()
        {
            _zoomDir = ZoomDirectionEnum.Out;
            _shapeType = ShapeTypeEnum.Circle;
        }

        public override string GetEnumValue()
        {
            // The two names are joined by a comma in direction, shape order, so the defaults give
            // "Out,Circle". An undefined value's GetName is null, which concatenates as empty and
            // gives text such as ",Circle".
            return System.Enum.GetName(this._zoomDir.GetType(), this._zoomDir) + "," + System.Enum.GetName(this._shapeType.GetType(), this._shapeType);
        }
    }

    /// <summary>
    /// 几种部分效果
    /// </summary>
    public class SplittingEffectOption : EffectOptionsBase
    {
        private SplittingOptionEnum _splitOption;
        /// <summary>
        /// 效果参数枚举
        /// </summary>
        public SplittingOptionEnum SplitOption
        {
            get { return _splitOption; }
            set { _splitOption = value; }
        }

        /// <summary>
        /// 几种部分效果
        /// </summary>
        public SplittingEffectOption()
            : base()
        {
            _splitOption = SplittingOptionEnum.LeftRightToCenter;
        }

        public override string GetEnumValue()
        {
            return System.Enum.GetName(this._splitOption.GetType(), this._splitOption);
        }
    }

    /// <summary>
    /// 直线效果选项
    /// </summary>
    public class StraightLineEffectOption : EffectOptionsBase
    {
        private StraightLineDirectionEnum _straightLineDir;
        private PathPlainEnum _pathPlain;
        private PathOptionEnum _pathOption;

        /// <summary>
        /// 直线方向枚举
        /// </summary>
        public StraightLineDirectionEnum StraightLineDir
        {
            get { return _straightLineDir; }
            set { _straightLineDir = value; }
        }

        /// <summary>
        /// 路径平面解锁枚举值
        /// </summary>
        public PathPlainEnum PathPlain
        {
            get { return _pathPlain; }
            set { _pathPlain = value; }
        }

        /// <summary>
        /// 路径选项枚举
        /// </summary>
        public PathOptionEnum PathOption
        {
            get { return _pathOption; }
            set { _pathOption = value; }
        }

        /// <summary>
        /// 直线效果选项
        /// </summary>
        public StraightLineEffectOption()
            : base()
        {
            _straightLineDir = StraightLineDirectionEnum.Down;
            _pathPlain = PathPlainEnum.Unlock;
            _pathOption = PathOptionEnum.ReversalDirection;
        }

        public override string GetEnumValue()
        {
            // Three names in direction, plane, option order; the constructor defaults give
            // "Down,Unlock,ReversalDirection". Code that splits this text on commas depends on
            // that order.
            return System.Enum.GetName(this._straightLineDir.GetType(), this._straightLineDir) + "," +
                                                                System.Enum.GetName(this._pathPlain.GetType(), this._pathPlain) + "," +
                                                                System.Enum.GetName(this._pathOption.GetType(), this._pathOption);
        }
    }

    /// <summary>
    /// 基本旋转效果的选项
    /// </summary>
    public class TopRotationEffectoption : EffectOptionsBase
    {
        private RotationDirection _rotationDir;
        private RotaionCount _rotationCount;

        /// <summary>
        /// 旋转的方向的枚举
        /// </summary>
        public RotationDirection RotationDir
        {
            get { return _rotationDir; }
            set { _rotationDir = value; }
        }

        /// <summary>
        /// 旋转的圈数的枚举
        /// </summary>
        public RotaionCount RotationCount
        {
            get { return _rotationCount; }
            set { _rotationCount = value; }
        }

        /// <summary>
        /// 基本旋转效果的选项
        /// </summary>
        public TopRotationEffectoption()
            : base()
        {
            _rotationDir = RotationDirection.Clockwise;
            _rotationCount = RotaionCount.Quarter;
        }

        public override string GetEnumValue()
        {
            // Direction, then count, so the defaults give "Clockwise,Quarter". The Chinese display
            // text for the same values comes from the ToString extensions above.
            return System.Enum.GetName(this._rotationDir.GetType(), this._rotationDir) + "," +
                                                                     System.Enum.GetName(this._rotationCount.GetType(), this._rotationCount);
        }
    }

    /// <summary>
    /// 透明度效果选项
    /// </summary>
    public class TransparentEffectOption : EffectOptionsBase
    {
        TransparentRate _transparentRateEnum;

        /// <summary>
        /// 透明度的枚举
        /// </summary>
        public TransparentRate TransparentRateEnum
        {
            get
            {
                return _transparentRateEnum;
            }

            set
            {
                _transparentRateEnum = value;
            }
        }

        /// <summary>
        /// 透明度效果选项
        /// </summary>
        public TransparentEffectOption()
            : base()
        {
            // A new option reports "FiftyPercent" from GetEnumValue.
            _transparentRateEnum = TransparentRate.FiftyPercent;
        }

        public override string GetEnumValue()
        {
            return System.Enum.GetName(this._transparentRateEnum.GetType(), this._transparentRateEnum);
        }
    }

    /// <summary>
    /// 水平/垂直效果选项
    /// </summary>
    public class WindowShadesEffectOption : EffectOptionsBase
    {
        private HorVerEnum _hvEnum;

        /// <summary>
        /// 水平垂直模式枚举
        /// </summary>
        public HorVerEnum HvEnum
        {
            get { return _hvEnum; }
            set { _hvEnum = value; }
        }

        /// <summary>
        /// 水平/垂直效果选项
        /// </summary>
        public WindowShadesEffectOption()
            : base()
        {
            _hvEnum = HorVerEnum.Horizontal;
        }

        public override string GetEnumValue()
        {
            return System.Enum.GetName(this._hvEnum.GetType(), this._hvEnum);
        }
    }

    /// <summary>
    /// 缩放效果选项
    /// </summary>
    public class ZoomEffectOption : EffectOptionsBase
    {
        private ZoomDirection _zoomDirEnum;

        private ZoomCount _zoomCountEnum;
        /// <summary>
        /// 放大缩小选项枚举
        /// </summary>
        public ZoomDirection ZoomDirEnum
        {
            get { return _zoomDirEnum; }
            set { _zoomDirEnum = value; }
        }

        /// <summary>
        /// 缩放效果参数枚举
        /// </summary>
        public ZoomCount ZoomCountEnum
        {
            get { return _zoomCountEnum; }
            set { _zoomCountEnum = value; }
        }

        /// <summary>
        /// 缩放效果选项
        /// </summary>
        public ZoomEffectOption()
            : base()
        {
            _zoomDirEnum = ZoomDirection.Both;
            _zoomCountEnum = ZoomCount.Larger;
        }

        public override string GetEnumValue()
        {
            // Direction, then count, comma-joined, so the defaults give "Both,Larger".
            return System.Enum.GetName(this._zoomDirEnum.GetType(), this._zoomDirEnum) + "," + System.Enum.GetName(this._zoomCountEnum.GetType(), this._zoomCountEnum);
        }

    }
}
