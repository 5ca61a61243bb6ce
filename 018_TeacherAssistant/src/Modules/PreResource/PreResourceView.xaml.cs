/*
 * Code-behind for the pre-resource view: the constructor loads the XAML layout, and GetViews
 * returns a new empty list on every call, so no child views are reported.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TeacherAssistant.Core;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Services;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.Events;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// PreResourceView.xaml 的交互逻辑
    /// </summary>
    public partial class PreResourceView : TUserControl, IComponentView
    {
        public PreResourceView()
        {
            InitializeComponent();
        }

        public IList<IView> GetViews()
        {
            return new List<IView>();
        }
    }
}
