using System;
using System.Collections.Generic;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Modules.Login.MyMessage
{
    /// <summary>
    /// One tab of the personal-centre views (Id picks the content, Name is shown).
    /// </summary>
    public class MyQueryType
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Base of the personal-centre views with tabs: the tab list, the current tab, and the
    /// callback run when the current tab changes.
    /// </summary>
    public class MyViewModelBase : ViewModelBase
    {
        private MyQueryType _currentQueryType;

        public List<MyQueryType> QueryTypeList { get; set; }

        public Action QueryTypeChanged { get; set; }

        public MyQueryType CurrentQueryType
        {
            get { return _currentQueryType; }
            set
            {
                if (value == _currentQueryType) return;
                _currentQueryType = value;
                RaisePropertyChanged();
                if (value != null && QueryTypeChanged != null) QueryTypeChanged();
            }
        }
    }
}
