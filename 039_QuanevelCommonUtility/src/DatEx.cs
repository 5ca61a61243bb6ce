using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// A local data file of named objects (binary serialized). LoadDataInfo(key) reads the file: DicAll
    /// gets every entry, Dic only the asked one. SetData writes into Dic and SaveDataInfo writes Dic
    /// back as the whole file, so a caller keeping the other entries sets Dic = DicAll first.
    /// </summary>
    public class DatEx
    {
        private readonly string path;

        public DatEx(string path)
        {
            this.path = path;
            Dic = new Dictionary<string, object>();
            DicAll = new Dictionary<string, object>();
        }

        public Dictionary<string, object> Dic { get; set; }

        public Dictionary<string, object> DicAll { get; set; }

        public void LoadDataInfo(string key)
        {
            DicAll = new Dictionary<string, object>();
            Dic = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            using (var fs = File.OpenRead(path))
            {
                var all = new BinaryFormatter().Deserialize(fs) as Dictionary<string, object>;
                if (all != null) DicAll = all;
            }
            object value;
            if (key != null && DicAll.TryGetValue(key, out value))
                Dic[key] = value;
        }

        /// <summary>
        /// Whether the entry loaded by LoadDataInfo (or set since) is there.
        /// </summary>
        public bool IsExist(string key)
        {
            return key != null && Dic.ContainsKey(key);
        }

        public object GetData(string key)
        {
            object value;
            return key != null && Dic.TryGetValue(key, out value) ? value : null;
        }

        public void SetData(string key, object value)
        {
            Dic[key] = value;
        }

        /// <summary>
        /// Writes Dic to savePath, or to the file given at construction when savePath is empty.
        /// </summary>
        public void SaveDataInfo(string savePath)
        {
            var target = string.IsNullOrEmpty(savePath) ? path : savePath;
            var dir = Path.GetDirectoryName(target);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            using (var fs = File.Create(target))
            {
                new BinaryFormatter().Serialize(fs, Dic);
            }
        }
    }
}
