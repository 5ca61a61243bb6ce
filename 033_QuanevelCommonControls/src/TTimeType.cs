namespace Quanevel.Common.Controls
{
    /// <summary>
    /// TCalendarDrop的时间类型：只选日期、日期加小时、日期加小时分钟
    /// </summary>
    public enum TTimeType
    {
        Nomal,
        Hour,
        HourMinute
    }
}
