using System;

namespace Quanevel.Common.Authorization
{
    /// <summary>
    /// A refused login or licence check: Code is the server's result code (e.g. 301003, 001001).
    /// </summary>
    public class LoginException : Exception
    {
        public LoginException(string code, string message)
            : base(message)
        {
            Code = code;
        }

        public string Code { get; private set; }
    }
}
