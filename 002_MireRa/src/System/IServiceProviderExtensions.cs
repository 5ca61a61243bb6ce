namespace System
{
    /// <summary>
    /// 服务提供程序扩展
    /// </summary>
    public static class IServiceProviderExtensions
    {
        /// <summary>
        /// 获取指定类型的服务，没有时返回 null
        /// </summary>
        public static T GetService<T>(this IServiceProvider serviceProvider) where T : class
        {
            return serviceProvider.GetService(typeof(T)) as T;
        }
    }
}
