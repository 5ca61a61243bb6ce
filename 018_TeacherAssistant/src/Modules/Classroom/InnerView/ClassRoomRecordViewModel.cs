using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Tool.Preview;
using TeacherAssistant.Models.Classroom;

namespace TeacherAssistant.Modules.Classroom
{
    /// <summary>
    /// The record tab of a classroom preview: one ClassRoomRecordModel per video (resource type
    /// "0"); selecting one plays it in the preview control, from its local file when it has one.
    /// </summary>
    public class ClassRoomRecordViewModel : NotifyBase, IDisposable
    {
        private readonly PreviewBaseControl playControl;
        private readonly MyClassroomViewListModel parent;

        public ClassRoomRecordViewModel(ClassRoomEntity classRoomEntity, PreviewBaseControl playControl, MyClassroomViewListModel parent)
        {
            this.playControl = playControl;
            this.parent = parent;
            int n = 0;
            RecordList = (classRoomEntity.ResourceCollection ?? new List<ClassRoomResourceItem>())
                .Where(r => r.ResourceType == "0")
                .Select(r => new InnerView.ClassRoomRecordModel
                {
                    ResourceId = r.ResourceId,
                    Title = "课堂实录" + (++n),
                    ResourcePath = r.ResourcePath,
                    ResourceExt = r.ResourceExt,
                    ThumbnailPath = r.ThumbnailPath,
                    ResourceSize = r.ResourceSize,
                    CreatTime = r.CreatTime
                }).ToList();
        }

        public List<InnerView.ClassRoomRecordModel> RecordList { get; private set; }

        public int ResourceCount
        {
            get { return RecordList.Count; }
        }

        private InnerView.ClassRoomRecordModel currentSelectedItem;
        public InnerView.ClassRoomRecordModel CurrentSelectedItem
        {
            get { return currentSelectedItem; }
            set
            {
                currentSelectedItem = value;
                RaisePropertyChanged("CurrentSelectedItem");
                Play(value);
            }
        }

        private void Play(InnerView.ClassRoomRecordModel item)
        {
            if (item == null || playControl == null || string.IsNullOrEmpty(item.ResourcePath))
                return;
            string ext = string.IsNullOrEmpty(item.ResourceExt) ? Path.GetExtension(item.ResourcePath).TrimStart('.') : item.ResourceExt;
            bool local = File.Exists(item.ResourcePath);
            playControl.InitPreviewBaseControl(PreviewType.GetPreviewType(ext),
                local ? PreviewPlayType.Localline : PreviewPlayType.Online,
                local ? string.Empty : item.ResourcePath, local ? item.ResourcePath : string.Empty,
                ext, item.ResourceId, false, "0");
        }

        public void Dispose()
        {
            if (playControl != null)
                playControl.Dispose();
        }
    }
}
