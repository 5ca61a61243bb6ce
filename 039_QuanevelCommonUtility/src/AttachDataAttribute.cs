using System;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// Extra data (a display name) attached to an enum field or member.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class AttachDataAttribute : Attribute
    {
        public AttachDataAttribute(object data)
        {
            Data = data;
        }

        public object Data { get; private set; }
    }
}
