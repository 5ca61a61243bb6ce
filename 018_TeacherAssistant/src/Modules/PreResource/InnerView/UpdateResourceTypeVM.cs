/*
 * Backs a view for picking a new resource type for one item. The constructor stores the item's
 * type as both the current and the selected value, loads the types from PreResourceManager into
 * ResTypeList and checks the entry whose ResTypeId matches. Each checkedChanged command leaves
 * only the chosen entry checked, records its id in SelectedResType and sets IsCanUpdate only when
 * that id differs from the starting type. Every property raises a change notification so bound
 * controls refresh.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Services;
using TeacherAssistant.Modules.PreResource.InnerView;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Modules.PreResource.InnerView
{
    public class UpdateResourceTypeVM : NotifyBase
    {
        /// <summary>
        /// Backing field for ResTypeList; assigning through the property is what raises the
        /// notification.
        /// </summary>
        public ObservableCollection<ResType> _ResTypeList;
        private string _CurrentdResType;
        private string _SelectedResType;

        public DelegateCommand<ResType> checkedChanged { get; private set; }

        private bool _isCanUpdate = false;

        public UpdateResourceTypeVM(string resType)
        {
            // Both values start equal, so IsCanUpdate stays false until a different type is
            // chosen.
            this.CurrentdResType = this.SelectedResType = resType;
            List<ResType> resTypes = PreResourceManager.Instance.GetAllResTypes();
            this.ResTypeList = new ObservableCollection<ResType>(resTypes);
            // Must run after ResTypeList is filled; if no entry has this id, every entry ends
            // unchecked.
            CheckSelect(resType);
            this.checkedChanged = new DelegateCommand<ResType>(OnCheckedChanged);
        }

        public ObservableCollection<ResType> ResTypeList
        {
            get
            {
                return _ResTypeList;
            }
            set
            {
                if (this._ResTypeList != value)
                {
                    this._ResTypeList = value;
                    this.RaisePropertyChanged("ResTypeList");
                }
            }
        }

        public string CurrentdResType
        {
            get
            {
                return _CurrentdResType;
            }
            set
            {
                if (this._CurrentdResType != value)
                {
                    this._CurrentdResType = value;
                    this.RaisePropertyChanged("CurrentdResType");
                }
            }
        }

        public string SelectedResType
        {
            get
            {
                return _SelectedResType;
            }
            set
            {
                if (this._SelectedResType != value)
                {
                    this._SelectedResType = value;
                    this.RaisePropertyChanged("SelectedResType");
                }
            }
        }

        public bool IsCanUpdate
        {
            get
            {
                return _isCanUpdate;
            }
            set
            {
                if (this._isCanUpdate != value)
                {
                    this._isCanUpdate = value;
                    this.RaisePropertyChanged("IsCanUpdate");
                }
            }
        }

        private void CheckSelect(string resType)
        {
            // Clearing every flag before setting one keeps at most one entry checked, like a radio
            // group.
            this.ResTypeList.ToList().ForEach(x => x.IsChecked = false);
            foreach (var item in ResTypeList)
            {
                if (item.ResTypeId == resType)
                {
                    item.IsChecked = true;
                    break;
                }
            }
        }

        private void OnCheckedChanged(ResType resType)
        {
            // The clicked entry is cleared too and then re-checked by id, so it ends checked even
            // if the control had just toggled it off.
            this.ResTypeList.ToList().ForEach(x => x.IsChecked = false);
            foreach (var item in ResTypeList)
            {
                if (item.ResTypeId == resType.ResTypeId)
                {
                    item.IsChecked = true;
                    break;
                }
            }
            SelectedResType = resType.ResTypeId;
            // Started as "A": picking "B" gives true, and picking "A" again gives false.
            if (this.CurrentdResType != this.SelectedResType)
            {
                IsCanUpdate = true;
            }
            else
            {
                IsCanUpdate = false;
            }
            WpfApplication.DoEvents();
        }
    }
}
