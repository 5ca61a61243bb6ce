using System;
using System.Windows.Controls;

namespace MireRa.InkBoard
{
    /// <summary>
    /// 内容换了时发出 <see cref="ContentChanged"/>（旧内容，新内容）
    /// </summary>
    public class ContentControlEx : ContentControl
    {
        public event Action<object, object> ContentChanged;

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            ContentChanged?.Invoke(oldContent, newContent);
        }
    }
}
