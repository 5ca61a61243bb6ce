using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.Utility.Commands;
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
        private List<ResType> _ResTypeList;

        /// <summary>
        /// The view's Loaded and Unloaded run Load and UnLoad (through these commands).
        /// </summary>
        protected ResourcesListViewModelBase()
        {
            LoadedCommand = new DelegateCommand(() => Load(null, null));
            UnloadedCommand = new DelegateCommand(() => UnLoad(null, null));
            // Every list queries with a type and a format: 全部 until the user picks one.
            _SelectedResFormat = ResFormatList[0];
            _SelectedResType = ResTypeList[0];
        }

        /// <summary>
        /// 资源格式（键同 GetResFormatByExt）：全部、文字、图片、视频、音频、压缩包、H5课件、动画课件、其他
        /// </summary>
        public List<KeyNameItem> ResFormatList { get; } = new List<KeyNameItem>
        {
            new KeyNameItem { Key = "0", Name = "全部" },
            new KeyNameItem { Key = "1", Name = "文字" },
            new KeyNameItem { Key = "2", Name = "图片" },
            new KeyNameItem { Key = "3", Name = "视频" },
            new KeyNameItem { Key = "4", Name = "音频" },
            new KeyNameItem { Key = "5", Name = "压缩包" },
            new KeyNameItem { Key = "6", Name = "H5课件" },
            new KeyNameItem { Key = "7", Name = "动画课件" },
            new KeyNameItem { Key = "8", Name = "其他" }
        };

        public ICommand LoadedCommand { get; private set; }

        public ICommand UnloadedCommand { get; private set; }

        /// <summary>
        /// 资源类型：“全部”（id 为空）和平台及配置的类型（PreResourceManager.GetAllResTypes）
        /// </summary>
        public List<ResType> ResTypeList
        {
            get
            {
                if (_ResTypeList == null)
                {
                    var manager = Services.PreResourceManager.Instance;
                    // The platform's types are asked for once, by the first list opened.
                    if (manager.ResTypeDict.Count == 0 && App.IsOnline && App.User != null)
                    {
                        try
                        {
                            manager.InitResourceDictionary(App.User.USessionId, App.User.PlatformCode, App.User.PlatformData.LoginPlantFormCode);
                        }
                        catch (System.Exception ex)
                        {
                            Quanevel.Common.Utility.Logger.Log.Error("获取资源类型失败！", ex);
                        }
                    }
                    _ResTypeList = new List<ResType> { new ResType { ResTypeId = "", ResTypeName = "全部" } };
                    _ResTypeList.AddRange(manager.GetAllResTypes().Where(t => !string.IsNullOrEmpty(t.ResTypeId)));
                }
                return _ResTypeList;
            }
        }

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
