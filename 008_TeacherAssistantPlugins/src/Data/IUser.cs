namespace Quanevel.Common.Data.Interface
{
    /// <summary>
    /// The logged-in user as the host passes it to add-ons and shared libraries.
    /// </summary>
    public interface IUser
    {
        string UserId { get; }
        string UserName { get; }
        string RealName { get; }
        string USessionId { get; }
        string PlatformCode { get; }
        string LoginPlatformCode { get; }
        string SchoolId { get; }
    }
}
