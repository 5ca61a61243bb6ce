using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// Reads and writes an INI file ([section] key=value). A missing file, section or key reads as "".
    /// </summary>
    public class IniFile
    {
        private readonly string path;
        private readonly object lockObj = new object();

        public IniFile(string path)
        {
            this.path = path;
        }

        public string IniReadValue(string section, string key)
        {
            lock (lockObj)
            {
                string value;
                var sections = Load();
                Dictionary<string, string> keys;
                if (sections.TryGetValue(section, out keys) && keys.TryGetValue(key, out value))
                    return value;
                return string.Empty;
            }
        }

        public void IniWriteValue(string section, string key, string value)
        {
            lock (lockObj)
            {
                var sections = Load();
                Dictionary<string, string> keys;
                if (!sections.TryGetValue(section, out keys))
                    sections[section] = keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                keys[key] = value ?? string.Empty;
                var sb = new StringBuilder();
                foreach (var s in sections)
                {
                    sb.AppendLine("[" + s.Key + "]");
                    foreach (var k in s.Value)
                        sb.AppendLine(k.Key + "=" + k.Value);
                }
                var dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
            }
        }

        private Dictionary<string, Dictionary<string, string>> Load()
        {
            var sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(path)) return sections;
            Dictionary<string, string> current = null;
            foreach (var raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2);
                    if (!sections.TryGetValue(name, out current))
                        sections[name] = current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    continue;
                }
                var eq = line.IndexOf('=');
                if (eq > 0 && current != null)
                    current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return sections;
        }
    }
}
