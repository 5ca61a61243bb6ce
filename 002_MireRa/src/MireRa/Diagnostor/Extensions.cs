using System;
using System.Management;
using Microsoft.Win32;

namespace MireRa.Diagnostor
{
    /// <summary>
    /// 提供扩展方法。
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// 每个字节与 key 异或，得到新数组；再做一次即还原
        /// </summary>
        public static byte[] XOR(this byte[] bytes, byte key)
        {
            var result = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
                result[i] = (byte)(bytes[i] ^ key);
            return result;
        }

        /// <summary>
        /// 读取注册表值；不存在或类型不符时返回 defaultValue
        /// </summary>
        public static T GetValue<T>(this RegistryKey key, string name, T defaultValue)
        {
            var value = key.GetValue(name);
            if (value is T t)
                return t;
            try
            {
                return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 读取 WMI 属性值；为 null 时返回默认值
        /// </summary>
        public static T GetValue<T>(this PropertyDataCollection properties, string name)
        {
            var value = properties[name].Value;
            return value == null ? default(T) : (T)value;
        }
    }
}
