/*
 * View-model entry for a menu or list item that notifies bindings through NotifyBase. IsEnable
 * decides the shown name and one visibility, and AppendValue decides another. Those derived
 * properties have only getters, so the setters they depend on raise their notifications too.
 * ItemAction holds a callback, and Key is stored without any notification.
 */
using System;
using System.Windows;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models
{
	public class CbxMainItem : NotifyBase
	{
		/// <summary>
		/// A public field rather than a property, so assigning it raises no change notification.
		/// </summary>
		public Action ItemAction;
        private Visibility _IsVisibile = Visibility.Visible; 
        public Visibility IsVisibile
        {
            get { return _IsVisibile; }
            set
            {
                _IsVisibile = value;
                // Raised on every assignment, even when the value is unchanged.
                this.RaisePropertyChanged(r => r.IsVisibile);
            }
        }

       private string _Key;
        public string Key
        {
            get { return _Key; }
            // No notification, so a binding will not see later changes to Key.
            set { _Key = value; }
        }

        public string NameShow
        {
            get
            {
                // Shows Name while enabled and the NameEnable substitute while disabled.
                return IsEnable ? Name : NameEnable;
            }
        }

        /// <summary>
        /// 当前菜单名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 当前菜单在没有权限的时候显示的名字，例：教学库没有权限，显示名字【素材库】
        /// </summary>
        public string NameEnable { get; set; }
        private bool _isEnable = true;
        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                _isEnable = value;
                this.RaisePropertyChanged(r => r.IsEnable);
                // NameShow and IsEnableVisibile are computed from IsEnable and have no setters, so
                // they must be raised here or bound views would keep stale values.
                this.RaisePropertyChanged(r => r.NameShow);
                this.RaisePropertyChanged(r => r.IsEnableVisibile);
            }
        }

        public Visibility IsEnableVisibile
        {
            get
            {
                // Reversed on purpose: Visible only while the item is disabled.
                return IsEnable ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private string _appendValue = string.Empty;
        /// <summary>
        /// 对应列表选项的后面的文字附加值
        /// </summary>
        public string AppendValue
        {
            get { return _appendValue; }
            set { _appendValue = value;
            this.RaisePropertyChanged(r => r.AppendValue);
            // AppendValueVis is derived from AppendValue, so it is refreshed here as well.
            this.RaisePropertyChanged(r => r.AppendValueVis);
            }
        }
        /// <summary>
        /// 对应列表选项的后面的文字附加值的显示控制
        /// </summary>
        public Visibility AppendValueVis
        {
            get
            {
                // Null or empty text collapses the element; any other text, even spaces, shows it.
                return string.IsNullOrEmpty(AppendValue) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
	}
}
