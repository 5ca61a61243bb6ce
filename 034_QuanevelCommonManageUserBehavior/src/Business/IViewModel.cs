namespace Quanevel.Common.Business
{
    /// <summary>
    /// 视图模型，持有显示它的视图
    /// </summary>
    public interface IViewModel
    {
        IView View { get; set; }
    }
}
