namespace Quanevel.Common.Business
{
    /// <summary>
    /// 视图
    /// </summary>
    public interface IView
    {
    }
}
