using System.ComponentModel;
using System.Globalization;
using MireRa.Diagnostor.Models;

namespace MireRa.Diagnostor.ComponentModel
{
    /// <summary>
    /// 按检测项的类别分组
    /// </summary>
    internal sealed class DiagnosticGroupDescription : GroupDescription
    {
        public override object GroupNameFromItem(object item, int level, CultureInfo culture) => (item as IDiagnostic)?.Category;
    }
}
