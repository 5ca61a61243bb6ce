// Quanevel.Common.Model: no source in the first commit; 038 is the lowest part using it.
using System;

namespace Quanevel.Common.Model
{
    /// <summary>
    /// A module the user's licence grants, by code.
    /// </summary>
    [Serializable]
    public class AuthorisedModel
    {
        public string ModelCode { get; set; }
    }
}
