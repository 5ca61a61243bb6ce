// Quanevel.Common.Model: no source in the first commit; 038 is the lowest part using it.
namespace Quanevel.Common.Model
{
    /// <summary>
    /// A module the user's licence grants, by code.
    /// </summary>
    public class AuthorisedModel
    {
        public string ModelCode { get; set; }
    }
}
