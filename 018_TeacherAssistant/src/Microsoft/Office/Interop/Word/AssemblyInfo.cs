namespace Microsoft.Office.Interop.Word
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("0002096B-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [DefaultMember("Name")]
    [TypeIdentifier]
    public interface _Document
    {
        [DispId(0x451)]
        void Close([Optional, In, MarshalAs(UnmanagedType.Struct)] ref object SaveChanges, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);
        [DispId(0x178)]
        void SaveAs([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object FileName, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object FileFormat,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object LockComments, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object AddToRecentFiles, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object WritePassword,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object ReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object EmbedTrueTypeFonts, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveNativePictureFormat, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveFormsData,
                    [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveAsAOCELetter, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Encoding, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object InsertLineBreaks, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object AllowSubstitutions, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object LineEnding, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object AddBiDiMarks);
    }
}
namespace NetFwTypeLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;

    [TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_IP_PROTOCOL_")]
    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_ANY = 0x100,
        NET_FW_IP_PROTOCOL_TCP = 6,
        NET_FW_IP_PROTOCOL_UDP = 0x11
    }

    [TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_SCOPE_")]
    public enum NET_FW_SCOPE_
    {
        NET_FW_SCOPE_ALL,
        NET_FW_SCOPE_LOCAL_SUBNET,
        NET_FW_SCOPE_CUSTOM,
        NET_FW_SCOPE_MAX
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("B5E64FFA-C2C5-444E-A301-FB5E00018050"), TypeIdentifier]
    public interface INetFwAuthorizedApplication
    {
        [DispId(1)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(1)] set; }
        [DispId(2)]
        string ProcessImageFileName { [return: MarshalAs(UnmanagedType.BStr)] [DispId(2)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(2)] set; }
        [DispId(6)]
        bool Enabled { [DispId(6)] get; [param: In] [DispId(6)] set; }
    }

    [Guid("644EFD52-CCF9-486C-97A2-39F352570B30"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), TypeIdentifier]
    public interface INetFwAuthorizedApplications : IEnumerable
    {
        [DispId(2)]
        void Add([In, MarshalAs(UnmanagedType.Interface)] INetFwAuthorizedApplication app);
        [DispId(3)]
        void Remove([In, MarshalAs(UnmanagedType.BStr)] string imageFileName);
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(EnumeratorToEnumVariantMarshaler))]
        [DispId(-4)]
        new IEnumerator GetEnumerator();
    }

    [Guid("F7898AF5-CAC4-4632-A2EC-DA06E5111AF2"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeIdentifier, ComImport]
    public interface INetFwMgr
    {
        [DispId(1)]
        INetFwPolicy LocalPolicy { [return: MarshalAs(UnmanagedType.Interface)] [DispId(1)] get; }
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("E0483BA0-47FF-4D9C-A6D6-7741D0B195F7"), TypeIdentifier]
    public interface INetFwOpenPort
    {
        [DispId(1)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(1)] set; }
        [DispId(3)]
        NET_FW_IP_PROTOCOL_ Protocol { [DispId(3)] get; [param: In] [DispId(3)] set; }
        [DispId(4)]
        int Port { [DispId(4)] get; [param: In] [DispId(4)] set; }
        [DispId(5)]
        NET_FW_SCOPE_ Scope { [DispId(5)] get; [param: In] [DispId(5)] set; }
        [DispId(7)]
        bool Enabled { [DispId(7)] get; [param: In] [DispId(7)] set; }
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), TypeIdentifier, Guid("C0E9D7FA-E07E-430A-B19A-090CE82D92E2")]
    public interface INetFwOpenPorts : IEnumerable
    {
        [DispId(2)]
        void Add([MarshalAs(UnmanagedType.Interface), In] INetFwOpenPort Port);
        [DispId(3)]
        void Remove([In] int portNumber, [In] NET_FW_IP_PROTOCOL_ ipProtocol);
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(EnumeratorToEnumVariantMarshaler))]
        [DispId(-4)]
        new IEnumerator GetEnumerator();
    }

    [Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC"), TypeIdentifier, ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetFwPolicy
    {
        [DispId(1)]
        INetFwProfile CurrentProfile { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [Guid("174A0DDA-E9F9-449D-993B-21AB667CA456"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComImport, TypeIdentifier]
    public interface INetFwProfile
    {
        [DispId(2)]
        bool FirewallEnabled { get; [param: In] [DispId(2)] set; }

        [DispId(8)]
        INetFwOpenPorts GloballyOpenPorts { [return: MarshalAs(UnmanagedType.Interface)] [DispId(8)] get; }

        [DispId(10)]
        INetFwAuthorizedApplications AuthorizedApplications { [return: MarshalAs(UnmanagedType.Interface)] [DispId(10)] get; }
    }
}
namespace TeacherAssistant.Controls {
    using System;
    
    public enum ListContentType {
        
        None = 0,
        
        ListBox = 1,
        
        ContentControl = 2,
    }
    
    public enum ListViewType {
        
        None = 0,
        
        OrderBy = 1,
        
        CheckCommand = 2,
        
        UnCheckCommand = 3,
    }
    
    public enum MainContentType {
        
        None = 0,
        
        ListBox = 1,
        
        ContentControl = 2,
    }
    
    public enum MainItemsType {
        
        None = 0,
        
        Category = 1,
        
        Custom = 2,
        
        Order = 4,
        
        Batch = 8,
        
        Help = 16,
        
        StandardResources = 32,
        
        ShareResource = 33,
        
        JiBeiResources = 34,
        
        EduCloudResource = 35,
        
        MyResources = 36,
        
        SharedList = 37,
        
        BkgxView = 38,
        
        ClassicExercisePage = 39,
        
        OnlineTest = 40,
        
        OnLineCheck = 41,
        
        CEFBROWSER = 42,
    }
    
    public enum ProgressCompleteType {
        
        Start = 0,
        
        Ongoing = 1,
        
        Complete = 2,
    }
}
namespace TeacherAssistant.Controls.BusyPromptControl {
    using System;
    
    public enum BusyPromptState {
        
        Nomal = 0,
        
        Custom = 1,
        
        CustomErro = 2,
        
        CustomUp = 3,
        
        CustomDown = 4,
    }
}
namespace TeacherAssistant.Controls.PreviewMixedExt {
    using System;
    
    public enum MixedExtType {
        
        Image = 0,
        
        Music = 1,
        
        Video = 2,
    }
}
namespace TeacherAssistant.Controls.ProgressBarWithButton {
    using System;
    
    public enum ProgressTextType {
        
        None = 0,
        
        Upload = 1,
        
        DownLoad = 2,
        
        Sync = 3,
        
        Export = 4,
    }
}
namespace TeacherAssistant.Core {
    using System;
    using System.Collections.Generic;
    
    public interface IBusyViewModel {
        bool IsBusy {
            get;
            set;
        }
        
        object BusyContent {
            get;
            set;
        }
        
        bool IsEmpty {
            get;
            set;
        }
        
        int ObjectListCount {
            get;
        }
        
        bool IsTimeout {
            get;
            set;
        }
        
        bool IsExpandedFittle {
            get;
            set;
        }
    }
    
    public interface IClassroomTaskInfo {
        TeacherAssistant.Modules.Classroom.InnerView.ClassRoomRecordModel Res {
            get;
            set;
        }
        
        TeacherAssistant.Models.Classroom.LocalClassroom LocalRes {
            get;
            set;
        }
    }
    
    public interface ICoursewareTaskInfo {
        TeacherAssistant.Models.Beike.Courseware Res {
            get;
            set;
        }
        
        TeacherAssistant.Models.Beike.LocalCourseware LocalRes {
            get;
            set;
        }
    }
    
    public interface IObjectPageListModel<T> {
        int TotalCount {
            get;
        }
        
        System.Collections.ObjectModel.ObservableCollection<T> Result {
            get;
            set;
        }
    }
    
    public interface IOrderByItem {
        string Title {
            get;
        }
        
        string Key {
            get;
        }
        
        System.Nullable<bool> IsDESC {
            get;
        }
    }
    
    public interface IRefresh {
        void Refresh();
    }
    
    public interface IResourceTaskInfo {
        TeacherAssistant.Models.PreResource.ResFile Res {
            get;
            set;
        }
        
        TeacherAssistant.Models.PreResource.LocalRes LocalRes {
            get;
            set;
        }
    }
    
    public interface ISelectedChapterVM {
        TeacherAssistant.Models.TeachingChapter SelectedChapter {
            get;
            set;
        }
    }
}
namespace TeacherAssistant.Models {
    using System;
    
    public enum AnimationFlyEnum {
        
        None = 0,
        
        Tab1 = 1,
        
        Tab2 = 2,
        
        Tab3 = 3,
        
        Tab4 = 4,
    }
    
    public enum AnimationTypeEnum {
        
        None = 0,
        
        Size64_64 = 1,
        
        Size80_50 = 2,
        
        TbkType = 3,
        
        PointType = 4,
        
        MouseToPoint = 5,
    }
    
    public interface IResFile {
        string ResId {
            get;
            set;
        }
        
        string Title {
            get;
            set;
        }
        
        string FileName {
            get;
            set;
        }
        
        string Md5 {
            get;
            set;
        }
        
        string FileExt {
            get;
            set;
        }
    }
    
    public enum ResFileState {
        
        Net = 0,
        
        LocalNew = 1,
        
        Same = 2,
        
        NetNew = 3,
        
        Local = 4,
    }
    
    public enum ResSyncState {
        
        Default = 0,
        
        Downdowning = 1,
        
        Editing = 2,
        
        Syncing = 3,
        
        UpLoading = 4,
        
        Customize = 5,
        
        Export = 6,
        
        TeacherDoc = 7,
        
        Import = 8,
        
        Paused = 9,
    }
}
namespace TeacherAssistant.Modules.Authorization {
    using System;
    
    public enum AuthState {
        
        NotActive = 0,
        
        OverDue = 1,
        
        Repeal = 2,
        
        Normal = 3,
    }
}
namespace TeacherAssistant.Modules.Beike {
    using System;
    
    public enum SyncWorkerState {
        
        Working = 0,
        
        Error = 1,
        
        Cancer = 2,
        
        End = 3,
    }
}
namespace TeacherAssistant.Modules.DownloadHistory {
    using System;
    
    public enum DownloadCheckStateEnum {
        
        Downloading = 0,
        
        Downloded = 1,
        
        Uploading = 2,
        
        Uploaded = 3,
    }
}
namespace TeacherAssistant.Modules.Homework.WorkComplexModule {
    using System;
    
    public enum CustomReviewsType {
        
        Nomal = 0,
        
        Edit = 1,
        
        Add = 2,
    }
}
namespace TeacherAssistant.Modules.PreResource {
    using System;
    using System.Collections.Generic;
    using Quanevel.Common.Business;
    
    
    /// <summary>
    /// 需要展示组件类型接口
    /// </summary>
    public interface IComponentView {
        
        /// <summary>
        /// 返回支持组件视图列表
        /// </summary>
        /// <returns>组件视图列表</returns>
        System.Collections.Generic.IList<IView> GetViews();
    }
}
namespace TeacherAssistant.Services {
    using System;
    
    public enum ClientLoginMode {
        
        UserNameAndPwd = 0,
        
        QRCode = 1,
        
        ThirdPart = 2,
    }
}

