namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions
{
	/// <summary>
	/// 动画方向
	/// </summary>
	public enum FourDirectionEnum
	{
        /// <summary>
        /// 从下
        /// </summary>
		FromBottom,
        /// <summary>
        /// 从左
        /// </summary>
		FromLeft,
        /// <summary>
        /// 从右
        /// </summary>
		FromRight,
        /// <summary>
        /// 从上
        /// </summary>
        FromTop
	}

	/// <summary>
    /// 飞化动画方向
	/// </summary>
	public enum FourDirectionForOutEnum
	{
        /// <summary>
        /// 动画到下
        /// </summary>
        ToBottom,
        /// <summary>
        /// 动画到左
        /// </summary>
        ToLeft,
        /// <summary>
        /// 动画到右
        /// </summary>
		ToRight,
        /// <summary>
        /// 动画到上
        /// </summary>
		ToTop
	}

	/// <summary>
    /// 路径方式
	/// </summary>
    public enum PathOptionEnum
    {
        /// <summary>
        /// 编辑顶点
        /// </summary>
        EditVertices,
        /// <summary>
        /// 反转方向
        /// </summary>
        ReversalDirection
    }

	/// <summary>
	/// 进入退出动画方向
	/// </summary>
	public enum EightDirectionForOutEnum
	{
        /// <summary>
        /// 进入退出动画从下
        /// </summary>
        ToBottom,
        /// <summary>
        /// 进入退出动画从左下
        /// </summary>
        ToLeftBottom,
        /// <summary>
        /// 进入退出动画从左
        /// </summary>
        ToLeft,
        /// <summary>
        /// 进入退出动画从左上
        /// </summary>
        ToLeftTop,
        /// <summary>
        /// 进入退出动画从上
        /// </summary>
        ToTop,
        /// <summary>
        /// 进入退出动画从右上
        /// </summary>
        ToRightTop,
        /// <summary>
        /// 进入退出动画从右
        /// </summary>
        ToRight,
        /// <summary>
        /// 进入退出动画从右下
        /// </summary>
        ToRightBottom
	}

	/// <summary>
	/// 漂浮类型
	/// </summary>
	public enum FloatOptionEnum
	{
        /// <summary>
        /// 上
        /// </summary>
		Up,
        /// <summary>
        /// 下
        /// </summary>
        Down
	}

	/// <summary>
	/// 正弦方式
	/// </summary>
	public enum HorVerEnum
	{
		/// <summary>
        /// 水平
		/// </summary>
		Horizontal,
		/// <summary>
        /// 垂直
		/// </summary>
		Vertical
	}

	/// <summary>
    /// 路径锁定方式
	/// </summary>
	public enum PathPlainEnum
	{
        /// <summary>
        /// 锁定
        /// </summary>
		Lock,
        /// <summary>
        /// 解除锁定
        /// </summary>
		Unlock
	}

    /// <summary>
    /// 描边动画类型
    /// </summary>
    public enum ShapeTypeEnum
    {
        /// <summary>
        /// 圆形
        /// </summary>
        Circle,
        /// <summary>
        /// 方形
        /// </summary>
        Box,
        /// <summary>
        /// 菱形
        /// </summary>
        Diamond,
        /// <summary>
        /// 十字形
        /// </summary>
        Cross
    }

    /// <summary>
    /// 放大缩小中心点
    /// </summary>
    public enum ZoomCenterEnum
    {
        /// <summary>
        /// 自身中心
        /// </summary>
        Self,
        /// <summary>
        /// 父级中心
        /// </summary>
        Parent
    }

    /// <summary>
    /// 翻转缩放的个数
    /// </summary>
    public enum ZoomCount
    {
        /// <summary>
        /// 极微小
        /// </summary>
        Tiny,
        /// <summary>
        /// 微小
        /// </summary>
        Smaller,
        /// <summary>
        /// 较大
        /// </summary>
        Larger,
        /// <summary>
        /// 极大
        /// </summary>
        Enormous,
    }

    /// <summary>
    /// 翻转方向
    /// </summary>
    public enum ZoomDirection
    {
        /// <summary>
        /// 水平方向
        /// </summary>
        Horizontal,
        /// <summary>
        /// 垂直方向
        /// </summary>
        Vertical,
        /// <summary>
        /// 两者都有
        /// </summary>
        Both
    }

    /// <summary>
    /// 缩放方向
    /// </summary>
    public enum ZoomDirectionEnum
    {
        /// <summary>
        /// 放大
        /// </summary>
        In,
        /// <summary>
        /// 缩小
        /// </summary>
        Out
    }
}
