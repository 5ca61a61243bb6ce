namespace Quanevel.Common.Data.Interface
{
    /// <summary>
    /// A user account of a partner platform (third-party login).
    /// </summary>
    public interface IParterUser
    {
    }
}
