/*
 * Module contract that MEF exports for every implementing class through InheritedExport, with
 * property change notification.
 */
#region Using Directives

using System.ComponentModel;
using System.ComponentModel.Composition;

#endregion

namespace MireRa.Diagnostor.Models {

  [InheritedExport]
  internal interface IModule : INotifyPropertyChanged {

    int Order { get; }

    string Icon { get; }

    string Caption { get; }

  }

}
