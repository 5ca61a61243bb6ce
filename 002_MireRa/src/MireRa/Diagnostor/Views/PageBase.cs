/*
 * Base for pages shown as modules, holding a fixed order, caption and icon path, and raising
 * property change events for derived pages.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Controls;

namespace MireRa.Diagnostor.Views
{
    [DebuggerDisplay("{Order}、{Caption}")]
    internal abstract class PageBase : Page, Models.IModule, INotifyPropertyChanged
    {

        public int Order { get; }

        public string Icon { get; }

        public string Caption { get; }


        protected PageBase(int order, string caption)
        {
            // Caption is assigned inside the expression, so a caption of X gives the icon path
            // Resources/Images/模块.X.png.
            Icon = "Resources/Images/模块." + (Caption = caption) + ".png";
            Order = order;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region INotifyPropertyChanged 成员

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }
}
