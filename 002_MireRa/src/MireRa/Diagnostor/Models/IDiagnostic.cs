/*
 * Contract for one diagnostic item. MEF exports every implementing class through InheritedExport.
 * Json.NET writes only the members marked JsonProperty, and leaves Warning out when it is null.
 * Status and IsSelected can be set from outside, and changes are reported through
 * INotifyPropertyChanged.
 */
#region Using Directives

using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Newtonsoft.Json;

#endregion

namespace MireRa.Diagnostor.Models {

  [InheritedExport]
  [JsonObject(MemberSerialization.OptIn)]
  internal interface IDiagnostic : INotifyPropertyChanged {

    int Order { get; }

    [JsonProperty]
    string Name { get; }

    [JsonProperty]
    string Currently { get; }

    [JsonProperty]
    string Required { get; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    string Warning { get; }

    bool IsSelected { get; set; }

    Status Status { get; set; }

    Category Category { get; }

    Product Product { get; }

    ICommand Command { get; }

    /// <summary>
    /// Returns void, so callers get no task to await and no result from the call itself.
    /// </summary>
    void DetectionAsync();

  }

}
