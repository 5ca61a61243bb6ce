using System.Windows;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreResource;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// 资源列表视图模型基类（我的、共享、精品、教育云资源）
    /// </summary>
    public abstract class ResourcesListViewModelBase<T> : NavPageVMBase<T>
    {
        private ResType _SelectedResType;
        private KeyNameItem _SelectedResFormat;

        /// <summary>
        /// 资源类型：改变时回到首页重新查询（未选章节时不查询）
        /// </summary>
        public ResType SelectedResType
        {
            get { return _SelectedResType; }
            set
            {
                _SelectedResType = value;
                if (SelectedChapter != null)
                {
                    NotFireToSetPageIndex(1);
                    QueryData();
                }
                RaisePropertyChanged("SelectedResType");
            }
        }

        /// <summary>
        /// 资源格式：改变时回到首页重新查询（未选章节时不查询）
        /// </summary>
        public KeyNameItem SelectedResFormat
        {
            get { return _SelectedResFormat; }
            set
            {
                _SelectedResFormat = value;
                if (SelectedChapter != null)
                {
                    NotFireToSetPageIndex(1);
                    QueryData();
                }
                RaisePropertyChanged("SelectedResFormat");
            }
        }

        protected abstract void Load(object sender, RoutedEventArgs e);

        protected abstract void UnLoad(object sender, RoutedEventArgs e);
    }
}
