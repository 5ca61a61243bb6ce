/*
 * Backs the animation property panel for the current page's design canvas. It holds the entrance,
 * emphasis and exit name choices, and it turns a change of any name into created or updated
 * AnimationModel entries in the canvas's AnimationService. It also exposes commands that preview,
 * sort, reorder, select and delete those entries. The canvas is read through Course on each
 * access. IsItemChange stops the name setters from acting while an item's names are being loaded.
 * The canvas's CurrentItemList must be set before a name changes; otherwise no animation is
 * created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Core;
using System.Collections.ObjectModel;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using Quanevel.Common.ManageUserBehavior;
using System.Windows.Controls;
using System.ComponentModel;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty
{
    /// <summary>
    /// Setters call Notify with the property name so bound views refresh. The animation entries
    /// themselves live in the canvas's AnimationService; SortListAnimation holds the copy that is
    /// shown.
    /// </summary>
    public class AnimationViewModel : ObservableObject 
    {
        /// <summary>
        /// Supplies the canvas through CurrentPage. When it is null, _designerCanvas yields null
        /// and Preview, SortPreview and the Selected* methods do nothing.
        /// </summary>
        public PageManager.Courseware Course;

        #region 动画ViewModel
        /// <summary>
        /// While true, the three name setters only store and notify. The NameModel setter raises it
        /// around its copies, so loading an item's names neither creates nor modifies animations.
        /// </summary>
        public bool IsItemChange = false;
        #region 属性区
        #region  DesignerCanvas
        /// <summary>
        /// Evaluated on every access rather than cached, so it follows whichever page Course
        /// currently has open.
        /// </summary>
        private DesignerCanvas _designerCanvas
        {
            get
            {
                return Course == null ? null : Course.CurrentPage.DesingerCanvas;
            }
        }
        #endregion
        #region 预览命令
        /// <summary>
        /// Each command is created in the constructor and passes its binding parameter straight to
        /// the matching private handler.
        /// </summary>
        public DelegateCommand<object> PreviewCommand { get; set; }
        #endregion
        #region 排序命令
        /// <summary>
        /// Rebuilds SortListAnimation from the service's sorted list; the parameter is ignored.
        /// </summary>
        public DelegateCommand<object> StoryboardSortCommand { get; set; }
        #endregion
        #region 飞入
        public DelegateCommand<object> ShowUpCommand { get; set; }
        #endregion  
        #region 强调
        public DelegateCommand<object> StressCommand { get; set; }
        #endregion
        #region 淡出
        public DelegateCommand<object> DisapperCommand { get; set; }
        #endregion
        #region 前移
        /// <summary>
        ///  lstbox前移命令
        /// </summary>
        public DelegateCommand<object> ForwardCommand { get; set; }
        #endregion
        #region 后移
        /// <summary>
        /// Moves the selected entry one place later. The command parameter must be the ListBox
        /// itself, not the selected item.
        /// </summary>
        public DelegateCommand<object> ForbackCommand { get; set; }
        #endregion
        #region 预览动画排序
        /// <summary>
        /// Plays every animation in order and disables its own button through SortIsEnable until
        /// the service reports back.
        /// </summary>
        public DelegateCommand<object> SortPreviewCommand { get; set; }
        #endregion
        #region 列表框选中命令
        /// <summary>
        /// Selects on the canvas every item whose animation shares the clicked entry's
        /// AnimationIndex.
        /// </summary>
        public DelegateCommand<object> SelectedItemChangedCommand { get; set; }
        #endregion
        #region 关闭弹出框列表选中
        /// <summary>
        /// Clears canvas selection and CurrentItemList, so later name changes have no target.
        /// </summary>
        public DelegateCommand<object> ClosePopupCommand { get; set; }
        #endregion
        #region 删除
        /// <summary>
        /// Removes the AnimationModel passed as the parameter and resets the matching name on its
        /// item.
        /// </summary>
        public DelegateCommand<object> DeleteAnimationCommand { get; set; }
        #endregion
        #region
        private List<string> _listIn;

        /// <summary>
        /// Entrance choices, filled in the constructor with "无" first. That is the value every name
        /// field starts with and the one DeleteAnimation writes back.
        /// </summary>
        public List<string> ListIn
        {
            get { return _listIn; }
            set
            {
                _listIn = value;
                this.Notify("ListIn");
            }
        }

        private bool isFocused;

        /// <summary>
        /// Does not call Notify, so a change made in code is not pushed to bindings.
        /// </summary>
        public bool IsFocused
        {
            get { return isFocused; }
            set { isFocused = value; }
        }

        private List<string> _listStress;

        /// <summary>
        /// Emphasis choices; the getter creates an empty list on first read, so it never returns
        /// null.
        /// </summary>
        public List<string> ListStress
        {
            get
            {
                if (_listStress == null)
                {
                    _listStress = new List<string>();
                }
                return _listStress;
            }
            set
            {
                _listStress = value;
                this.Notify("ListStress");
            }
        }

        private List<string> _listOut;   

        /// <summary>
        /// Exit choices; it is lazily created like ListStress and filled in the constructor.
        /// </summary>
        public List<string> ListOut
        {
            get 
            {
                if (_listOut == null)
                {
                    _listOut = new List<string>();
                }
                return _listOut;
            }
            set
            {
                _listOut = value;
                this.Notify("ListOut");
            }
        }

        private List<AnimationModel> lstAm = null;

        private AnimationNameModel _nameModel;

        /// <summary>
        /// The getter creates an empty model on first use. The setter ignores null and keeps the
        /// reference it is given. When DeleteAnimation passes an item's own ItemAnimationNameModel,
        /// later setter writes to NameModel therefore land on that item. The three names are copied
        /// with IsItemChange raised, so the copies do not run SelectedShowUp, SelectedStress or
        /// SelectedDisapper.
        /// </summary>
        public AnimationNameModel NameModel
        {
            get 
            {
                if (_nameModel == null)
                {
                    _nameModel = new AnimationNameModel();
                }
                return _nameModel;
            }
            set 
            {
                if (value != null)
                {
                    _nameModel = value;
                    IsItemChange = true;
                    ShowUpName = value.ShowUpName;
                    StressName = value.StressName;
                    DisapperName = value.DisapperName;
                    IsItemChange = false;
                }
            }
        }      

        private string _showUpName = "无";

        /// <summary>
        /// Outside loading, a value that differs from NameModel.ShowUpName runs SelectedShowUp
        /// first and only then stores the value in NameModel. For example, switching from "无" to
        /// "飞入" creates or updates entrance animations for the current selection. Assigning the
        /// same value again skips that work but still notifies.
        /// </summary>
        public string ShowUpName
        {
            get { return _showUpName; }
            set 
            { 
                _showUpName = value;
                if (!IsItemChange)
                {
                    if (NameModel.ShowUpName != _showUpName)
                    {
                        //动画处理
                        SelectedShowUp();
                    }
                    NameModel.ShowUpName = value;
                }
                this.Notify("ShowUpName");
            }
        }

        private string _stressName = "无";

        /// <summary>
        /// Same pattern as ShowUpName. A differing value runs SelectedStress before
        /// NameModel.StressName is overwritten.
        /// </summary>
        public string StressName
        {
            get { return _stressName; }
            set 
            {
                _stressName = value;               
                if (!IsItemChange)
                {
                    if (NameModel.StressName != _stressName)
                    {
                        SelectedStress();
                    }
                    NameModel.StressName = value;
                }
                this.Notify("StressName");
            }
        }

        private string _disapperName = "无";

        /// <summary>
        /// Same pattern as ShowUpName, for exit animations through SelectedDisapper.
        /// </summary>
        public string DisapperName
        {
            get { return _disapperName; }
            set 
            {
               _disapperName = value;
                if (!IsItemChange)
                {
                    if (NameModel.DisapperName != _disapperName)
                    {
                        SelectedDisapper();
                    }
                    NameModel.DisapperName = value;
                }
                this.Notify("DisapperName");
            }
        }

        private string _itemName;

        /// <summary>
        /// Set by the Selected* methods to the single selected item's name, or to the
        /// multi-selection label when more than one item is selected. It is copied into each new
        /// AnimationModel.
        /// </summary>
        public string ItemName
        {
            get { return _itemName; }
            set 
            { 
                _itemName = value;
                this.Notify("ItemName");
            }
        }

        private List<string> _listShowMethod;

        /// <summary>
        /// Appearance triggers; the constructor adds a single entry.
        /// </summary>
        public List<string> ListShowMethod
        {
            get
            {
                if (_listShowMethod == null)
                {
                    _listShowMethod = new List<string>();
                }
                return _listShowMethod;
            }
            set
            {
                _listShowMethod = value;
                this.Notify("ListShowMethod");
            }
        }

        private ObservableCollection<AnimationModel> _sortListAnimation;

        /// <summary>
        /// StoryboardSort and SortGroup replace the whole collection so the setter notifies.
        /// DeleteAnimation removes from it in place, which the ObservableCollection reports itself.
        /// </summary>
        public ObservableCollection<AnimationModel> SortListAnimation
        {
            get
            {
                if (_sortListAnimation==null)
                {
                    _sortListAnimation = new ObservableCollection<AnimationModel>();
                }
                return _sortListAnimation;
            }
            set 
            {
                _sortListAnimation = value;
                this.Notify("SortListAnimation");
            }
        }

        private bool _isEnable = true;

        /// <summary>
        /// Bound to the preview button. Preview clears it, and the service later restores it
        /// through PreviewNotifyButtonEnable.
        /// </summary>
        public bool IsEnable
        {
            get { return _isEnable; }
            set { _isEnable = value; this.Notify("IsEnable"); }
        }

        private bool _sortIsEnable = true;

        /// <summary>
        /// Bound to the sorted-preview button; it is toggled the same way as IsEnable through
        /// SortPreviewNotifyButtonEnable.
        /// </summary>
        public bool SortIsEnable
        {
            get { return _sortIsEnable; }
            set { _sortIsEnable = value; this.Notify("SortIsEnable"); }
        }
        #endregion

        #region 方法区
        #region 构造函数
        /// <summary>
        /// Does not read the canvas, so course may be null here. Each option list starts with "无",
        /// which matches the initial value of the three name fields.
        /// </summary>
        public AnimationViewModel(PageManager.Courseware course)
        {
            Course = course;
            ListIn = new List<string>();
            ListIn.Add("无");
            ListIn.Add("飞入");
            ListIn.Add("淡入");
            ListStress = new List<string>();
            ListStress.Add("无");
            ListStress.Add("闪烁");
            ListStress.Add("淡入淡出");
            ListOut = new List<string>();
            ListOut.Add("无");
            ListOut.Add("飞出");
            ListOut.Add("淡出");

            PreviewCommand = new DelegateCommand<object>(Preview);

            ListShowMethod = new List<string>();
            ListShowMethod.Add("鼠标左击出现");

            StoryboardSortCommand = new DelegateCommand<object>(StoryboardSort);

            ForwardCommand = new DelegateCommand<object>(Forward);

            ForbackCommand = new DelegateCommand<object>(Forback);

            SortPreviewCommand = new DelegateCommand<object>(SortPreview);

            SelectedItemChangedCommand = new DelegateCommand<object>(SelectedItemChanged);

            ClosePopupCommand = new DelegateCommand<object>(ClosePopup);

            DeleteAnimationCommand = new DelegateCommand<object>(DeleteAnimation);

            SortListAnimation = new ObservableCollection<AnimationModel>();

            lstAm = new List<AnimationModel>();

            // Starts the sequence at 1. Each Selected* method recomputes it before use.
            sortIndex = 1;
        }
        #endregion     

        /// <summary>
        /// Resets the deleted type's name on the item's own name model to "无". It then loads that
        /// model into NameModel, so the panel shows it without creating anything. Next it removes
        /// the entry from the service list and from the displayed list. Finally it rebuilds the
        /// display through StoryboardSort. A null parameter shows a prompt and returns before any
        /// change.
        /// </summary>
        public void DeleteAnimation(object obj)
        {            
            if (obj == null)
            {
                LocalMessageBoxShow.Show("系统提示", "请选择要删除的对象!", false, null);
                return;
            }
            AnimationModel am = obj as AnimationModel;
            switch (am.AnimationType)
            {
                case AnimationType.ShowUp:
                    am.AnimationItem.ItemAnimationNameModel.ShowUpName = "无";
                    break;
                case AnimationType.Stress:
                    am.AnimationItem.ItemAnimationNameModel.StressName = "无";
                    break;
                case AnimationType.Disappear:
                    am.AnimationItem.ItemAnimationNameModel.DisapperName = "无";
                    break;
                default:
                    break;
            }
            // Because NameModel is assigned with IsItemChange raised, the "无" value reaches the
            // panel without running SelectedShowUp or its siblings.
            NameModel = am.AnimationItem.ItemAnimationNameModel;
            _designerCanvas.AnimationService.ListAnimationModel.Remove(am);
            SortListAnimation.Remove(am);            
            // StoryboardSort also clears canvas selection; obj is passed only to satisfy its
            // signature.
            StoryboardSort(obj);
        }

        /// <summary>
        /// Switching the canvas back to newFlow and nulling CurrentItemList makes the Selected*
        /// methods skip their work until a new selection is made.
        /// </summary>
        void ClosePopup(object obj)
        {
            ChangeItemSelected();
            _designerCanvas.designerItemType = DesignerItemType.newFlow;
            _designerCanvas.CurrentItemList = null;
        }

        /// <summary>
        /// 选中动画项
        /// </summary>
        /// <param name="obj"></param>
        void SelectedItemChanged(object obj)
        {
            if (obj == null)
            {
                return;
            }            
            // Rebuilt on every call, so it only holds models matched by this click.
            SelectItem = new List<AnimationModel>();
            AnimationModel am = obj as AnimationModel;
            // Every model whose index equals the clicked one selects its item and is collected.
            // The others are deselected unless their item was collected earlier in the loop. An
            // item with another animation after the match therefore stays selected. If that other
            // entry comes first, the later match selects it anyway. For example, three items of
            // one multi-selection share index 4, so clicking the row for 4 selects all three.
            foreach (AnimationModel anModel in _designerCanvas.AnimationService.ListAnimationModel)
            {
                if (am.AnimationIndex == anModel.AnimationIndex)
                {
                    anModel.AnimationItem.IsSelected = true;
                    SelectItem.Add(anModel);
                }
                else
                {
                    anModel.AnimationItem.IsSelected = false;
                    for (int i=0;i<SelectItem.Count;i++)
                    {
                        if (SelectItem[i].AnimationItem.Equals(anModel.AnimationItem))
                        {
                            anModel.AnimationItem.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per-click record of the models matched by SelectedItemChanged.
        /// </summary>
        private List<AnimationModel> SelectItem = new List<AnimationModel>();

        /// <summary>
        /// Deselects every child of the canvas; each child is cast to DesignerItem.
        /// </summary>
        private void ChangeItemSelected()
        {        
            foreach (DesignerItem designerItem in _designerCanvas.Children)
            {
                designerItem.IsSelected = false;
            }
        }

        #region 预览方法  

        private void Preview(object para)
        {
            if (_designerCanvas != null)
            {
                //如果不禁用，那么前台线程就会锁住，动画无法预览
                IsEnable = false;
                // The callback is registered before the preview starts so the service can
                // re-enable the button when it is done. The canvas ActualHeight is passed on to
                // the service.
                _designerCanvas.AnimationService.NotifyButtonEnable = PreviewNotifyButtonEnable;
                _designerCanvas.AnimationService.PreviewItemsAnimation(_designerCanvas.ActualHeight);
                // Passes a fixed behaviour code to MessageQueueManage after the preview has been
                // started.
                MessageQueueManage.MessageQueue("DXSZ-BC015");
            }
        }

        /// <summary>
        /// Handed to the service as NotifyButtonEnable; it writes the given value into IsEnable.
        /// </summary>
        private void PreviewNotifyButtonEnable(bool Isenable)
        {
            IsEnable = Isenable;
        }
        #endregion

        #region 排序方法
        /// <summary>
        ///  对形状素材动画进行排序逻辑
        /// </summary>
        /// <param name="para"></param>
        private void StoryboardSort(object para)
        {
            ChangeItemSelected();
            // The service does the ordering. Wrapping the result in a new collection makes the
            // setter raise its notification.
            List<AnimationModel> lst = _designerCanvas.AnimationService.SortAnimation();
            SortListAnimation = new ObservableCollection<AnimationModel>(lst);
        }
        #endregion
        #region 动画相关

        //记录动画索引
        #region 动画选中方法
        int sortIndex = 1;

        /// <summary>
        /// Does nothing without a canvas and a current selection. Every selected item, and every
        /// member of a selected group, gets the same sortIndex, so they share one step of the
        /// sequence. For example, with existing indices 1 to 4 and three items selected, all three
        /// entrance animations get index 5. The same applies to an item that already had an
        /// entrance animation.
        /// </summary>
        private void SelectedShowUp()
        {
            if (_designerCanvas != null && _designerCanvas.CurrentItemList != null)
            {
                bool isExist = false;


                if (_designerCanvas.AnimationService.ListAnimationModel.Count > 0)
                {
                    sortIndex = _designerCanvas.AnimationService.ListAnimationModel[_designerCanvas.AnimationService.ListAnimationModel.Count - 1].AnimationIndex + 1;
                }
                else
                {
                    sortIndex = 1;//索引从1开始
                }

                for (int i = 0; i < _designerCanvas.CurrentItemList.Count; i++)
                {
                    // With more than one item selected, the label replaces each item's name in
                    // ItemName.
                    if (_designerCanvas.CurrentItemList.Count > 1)
                    {
                        ItemName = "多选对象";
                    }
                    else
                    {
                        ItemName = _designerCanvas.CurrentItemList[i].ItemName;
                    }
                    DesignerItem item = _designerCanvas.CurrentItemList[i];                           
                    // A group is expanded into its members through GroupService, and each member
                    // gets its own entry; the group item itself gets none.
                    if (item.ChildTypeExtend == DesignerItemType.Group)
                    {
                        List<DesignerItem> lst = GroupService.GetGroupMembers(item, _designerCanvas).Cast<DesignerItem>().ToList();
                        foreach (DesignerItem it in lst)
                        {
                            isExist = CreateShowUp(isExist, it, i, sortIndex);
                        }
                    }
                    else
                    {
                        isExist = CreateShowUp(isExist, item, i, sortIndex);
                        // For a multi-selection the name is also written to each item's own name
                        // model, because the setter only updated the single NameModel.
                        if (ItemName == "多选对象")
                        {
                            item.ItemAnimationNameModel.ShowUpName = ShowUpName;
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Builds a candidate entrance entry. If the item already has one, JudgeIsExistAnimation
        /// updates it in place; otherwise the service creates a new entry. Returns whether an
        /// existing entry was found.
        /// </summary>
        private bool CreateShowUp(bool isExist, DesignerItem item, int i, int index)
        {
            AnimationModel am = new AnimationModel();
            am.AnimationType = AnimationType.ShowUp;
            am.AnimationItem = item;
            am.AnimationName = ShowUpName;
            am.AnimationIndex = index;
            am.ItemName = ItemName;
            isExist = JudgeIsExistAnimation(am);
            if (!isExist)
            {
                _designerCanvas.AnimationService.CreateAnimation(am);
            }
            return isExist;
        }

        /// <summary>
        /// Matches entries on AnimationType together with AnimationItem. Every match takes the
        /// candidate's name and index and is passed to ModifyAnimation. Changing an item's entrance
        /// name therefore moves its existing entry to the new sortIndex instead of adding a second
        /// one.
        /// </summary>
        private bool JudgeIsExistAnimation(AnimationModel am)
        {
            IEnumerable<AnimationModel> q = from animationModel in _designerCanvas.AnimationService.ListAnimationModel
                                            where animationModel.AnimationType == am.AnimationType && animationModel.AnimationItem.Equals(am.AnimationItem)
                                            select animationModel;
            // The query is materialized with ToList, so the loop walks a separate list rather than
            // the live service list.
            if (q.ToList().Count > 0)
            {
                foreach (AnimationModel animationModel in q.ToList())
                {
                    animationModel.AnimationName = am.AnimationName;
                    animationModel.AnimationIndex = am.AnimationIndex;
                    _designerCanvas.AnimationService.ModifyAnimation(animationModel);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same flow as SelectedShowUp, producing Stress entries named by StressName.
        /// </summary>
        private void SelectedStress()
        {
            if (_designerCanvas != null && _designerCanvas.CurrentItemList != null)
            {
                bool isExist = false;
                if (_designerCanvas.AnimationService.ListAnimationModel.Count > 0)
                {
                    sortIndex = _designerCanvas.AnimationService.ListAnimationModel[_designerCanvas.AnimationService.ListAnimationModel.Count - 1].AnimationIndex + 1;
                }
                else
                {
                    sortIndex = 1;//索引从1开始
                }
                for (int i = 0; i < _designerCanvas.CurrentItemList.Count; i++)
                {
                    if (_designerCanvas.CurrentItemList.Count > 1)
                    {
                        ItemName = "多选对象";
                    }
                    else
                    {
                        ItemName = _designerCanvas.CurrentItemList[i].ItemName;
                    }

                    DesignerItem item = _designerCanvas.CurrentItemList[i];
                    if (item.ChildTypeExtend == DesignerItemType.Group)
                    {
                        List<DesignerItem> lst = GroupService.GetGroupMembers(item, _designerCanvas).Cast<DesignerItem>().ToList();
                        foreach (DesignerItem it in lst)
                        {
                            isExist = CreateStress(isExist, it, i, sortIndex);
                        }
                    }
                    else
                    {
                        isExist = CreateStress(isExist, item, i, sortIndex);
                        if (ItemName == "多选对象")
                        {
                            item.ItemAnimationNameModel.StressName = StressName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stress counterpart of CreateShowUp: it updates an existing Stress entry for the item or
        /// creates one.
        /// </summary>
        private bool CreateStress(bool isExist, DesignerItem item, int i, int Index)
        {
            AnimationModel am = new AnimationModel();
            am.AnimationType = AnimationType.Stress;
            am.AnimationItem = item;
            am.AnimationName = StressName;
            am.AnimationIndex = Index;
            am.ItemName = ItemName;
            isExist = JudgeIsExistAnimation(am);
            if (!isExist)
            {
                _designerCanvas.AnimationService.CreateAnimation(am);
            }
            return isExist;
        }

        /// <summary>
        /// Same flow as SelectedShowUp, producing Disappear entries named by DisapperName.
        /// </summary>
        private void SelectedDisapper()
        {
            if (_designerCanvas != null && _designerCanvas.CurrentItemList != null)
            {
                bool isExist = false;
                if (_designerCanvas.AnimationService.ListAnimationModel.Count > 0)
                {
                    sortIndex = _designerCanvas.AnimationService.ListAnimationModel[_designerCanvas.AnimationService.ListAnimationModel.Count - 1].AnimationIndex + 1;
                }
                else
                {
                    sortIndex = 1;//索引从1开始
                }
                for (int i = 0; i < _designerCanvas.CurrentItemList.Count; i++)
                {
                    if (_designerCanvas.CurrentItemList.Count > 1)
                    {
                        ItemName = "多选对象";
                    }
                    else
                    {
                        ItemName = _designerCanvas.CurrentItemList[i].ItemName;
                    }
                    DesignerItem item = _designerCanvas.CurrentItemList[i];
                    if (item.ChildTypeExtend == DesignerItemType.Group)
                    {
                        List<DesignerItem> lst = GroupService.GetGroupMembers(item, _designerCanvas).Cast<DesignerItem>().ToList();
                        foreach (DesignerItem it in lst)
                        {
                            isExist = CreateDisapper(isExist, it, i, sortIndex);
                        }
                    }
                    else
                    {
                        isExist = CreateDisapper(isExist, item, i, sortIndex);
                        if (ItemName == "多选对象")
                        {
                            item.ItemAnimationNameModel.DisapperName = DisapperName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disappear counterpart of CreateShowUp: it updates an existing Disappear entry for the
        /// item or creates one.
        /// </summary>
        private bool CreateDisapper(bool isExist, DesignerItem item, int i, int Index)
        {
            AnimationModel am = new AnimationModel();
            am.AnimationType = AnimationType.Disappear;
            am.AnimationItem = item;
            am.AnimationName = DisapperName;
            am.AnimationIndex = Index;//索引从1开始
            am.ItemName = ItemName;
            isExist = JudgeIsExistAnimation(am);
            if (!isExist)
            {
                _designerCanvas.AnimationService.CreateAnimation(am);
            }
            return isExist;
        }
        #endregion

        #region 动画预览方法

        /// <summary>
        /// Same pattern as Preview, but it hands to SortPreviewAllAnimation. Only the
        /// sorted-preview button is disabled meanwhile.
        /// </summary>
        private void SortPreview(object obj)
        {
            if (_designerCanvas != null)
            {
                SortIsEnable = false;
                _designerCanvas.AnimationService.NotifyButtonEnable = SortPreviewNotifyButtonEnable;
                _designerCanvas.AnimationService.SortPreviewAllAnimation(_designerCanvas.ActualHeight);                
                MessageQueueManage.MessageQueue("DXSZ-BC017");
            }
        }

        /// <summary>
        /// Handed to the service as NotifyButtonEnable during a sorted preview; it writes into
        /// SortIsEnable.
        /// </summary>
        private void SortPreviewNotifyButtonEnable(bool Isenable)
        {
            SortIsEnable = Isenable;
        }
        #endregion
        #endregion

        #region 对动画排序的方法

        /// <summary>
        /// 将选中的动画前移一位
        /// </summary>
        /// <param name="obj">动画列表框</param>
        private void Forward(object obj)
        {
            // The parameter is the ListBox, and its SelectedValue is the AnimationModel. Indices
            // start at 1, so an entry at 1 cannot move earlier.
            if (obj != null)
            {
                System.Windows.Controls.ListBox lstBox = (System.Windows.Controls.ListBox)obj;
                if (lstBox.SelectedValue != null)
                {
                    AnimationModel amSelect = (AnimationModel)(lstBox.SelectedValue);
                    if (amSelect.AnimationIndex > 1)
                    {
                        // The target is the row directly above in the ListBox's current order.
                        // SortGroup then gives the selected entry that row's index and shifts the
                        // target down. For example, selected 3 with target 2 gives selected 2 and
                        // target 3.
                        AnimationModel amTarget = (AnimationModel)(lstBox.Items[lstBox.Items.IndexOf(amSelect) - 1]);
                        SortGroup(amSelect, amTarget);
                        // Sorting the view by AnimationIndex shows the new order without reloading
                        // the items.
                        lstBox.Items.SortDescriptions.Add(new SortDescription("AnimationIndex", ListSortDirection.Ascending));
                    }
                }
            }
        }

        private void Forback(object obj)
        {
            if (obj != null)
            {
                ListBox lstBox = (ListBox)obj;
                if (lstBox.SelectedValue != null)
                {
                    AnimationModel amSelect = (AnimationModel)(lstBox.SelectedValue);
                    // The move is allowed while the index is below the number of rows. With five
                    // rows, an entry at 5 stays last. This matches the last position only while
                    // indices run from 1 without gaps.
                    if (amSelect.AnimationIndex < lstBox.Items.Count)
                    {
                        AnimationModel amTarget = (AnimationModel)(lstBox.Items[lstBox.Items.IndexOf(amSelect) + 1]);
                        SortGroup(amSelect, amTarget);
                        lstBox.Items.SortDescriptions.Add(new SortDescription("AnimationIndex", ListSortDirection.Ascending));
                    }
                }
            }
        }

        /// <summary>
        /// 动画排序方法
        /// </summary>
        /// <param name="amSelect"></param>
        /// <param name="amTarget"></param>
        public void SortGroup(AnimationModel amSelect, AnimationModel amTarget)
        {
            // Choosing the same entry as its own target leaves all indices unchanged.
            if (amSelect.Equals(amTarget))
            {
                return;
            }

            List<AnimationModel> lstem = _designerCanvas.AnimationService.ListAnimationModel;
            
            int selectIndex = amSelect.AnimationIndex;
            int targetIndex = amTarget.AnimationIndex;

            // Moving earlier: entries in [target, select) step up by one. The else branch handles
            // moving later, where (select, target] steps down.
            if (selectIndex > targetIndex)//如果选中动画的序号大于目标动画序号
            {
                //对所有的数据进行判断，如果当前序号小于选中序号，并且大于等于目的序号就将当前序号加1
                //并重新赋值选中动画的序号等于目的序号
                for (int i = 0; i < lstem.Count; i++)
                {
                    if (lstem[i].AnimationIndex < selectIndex && lstem[i].AnimationIndex >= targetIndex)
                    {
                        lstem[i].AnimationIndex += 1;
                    }
                    else if (lstem[i].AnimationIndex == selectIndex)
                    {
                        lstem[i].AnimationIndex = targetIndex;
                    }
                }
            }
            else//选中项小于目的动画序号，判断是否当前动画序号大于选中动画序号并且小于等于目的动画序号，如果是序号减1
            {
                for (int i = 0; i < lstem.Count; i++)
                {
                    if (lstem[i].AnimationIndex > selectIndex && lstem[i].AnimationIndex <= targetIndex)
                    {
                        lstem[i].AnimationIndex -= 1;
                    }
                    else if (lstem[i].AnimationIndex == selectIndex)
                    {
                        lstem[i].AnimationIndex = targetIndex;
                    }
                }
            }

            // Sets amSelect directly as well. When amSelect is one of the list entries, this
            // repeats the loop's assignment.
            amSelect.AnimationIndex = targetIndex;

            // Reordering the service list keeps the last entry holding the highest index, which
            // the Selected* methods rely on to compute sortIndex.
            _designerCanvas.AnimationService.ListAnimationModel = lstem.OrderBy(s => s.AnimationIndex).ToList();
            List<AnimationModel> lst = _designerCanvas.AnimationService.ListAnimationModel;

            // Before display, the service list is filtered with Distinct using the
            // List_User_DistinctBy_AnimationIndex comparer. Entries created together for a
            // multi-selection or group share an index.
            lst = lst.Distinct(new List_User_DistinctBy_AnimationIndex()).ToList();
            SortListAnimation = new ObservableCollection<AnimationModel>(lst);

            // Resets the service's currentItemBeginIndex to 0 after each reorder.
            _designerCanvas.AnimationService.currentItemBeginIndex = 0;


        }

        #region 多选的Item播放动画手动清除动画
        /// <summary>
        /// Removes every animation of the given item from the service list and closes the gaps. An
        /// entry after a removal whose index exceeds the latest removed index drops by the number
        /// removed so far. Afterwards AnimationIndex is set one past the last entry's index, or 1
        /// when the list is empty. For example, A1 X2 B3 with X removed gives A1 B2 and
        /// AnimationIndex 3.
        /// </summary>
        public void MultiItemsClearAnimation(DesignerItem item)
        {
            List<AnimationModel> animationModels = _designerCanvas.AnimationService.ListAnimationModel;
            bool IsRemove = false;
            int RemoveIndex = 0;
            int RemoveCount = 0;
            for (int i = 0; i < animationModels.Count; i++)
            {
                if (animationModels[i].AnimationItem.Equals(item))
                {
                    IsRemove = true;
                    RemoveIndex = animationModels[i].AnimationIndex;
                    RemoveCount++;
                    animationModels.Remove(animationModels[i]);
                    // Stepping back after Remove makes the entry that slid into position i the
                    // next one examined, so none is skipped.
                    i--;
                    continue;
                }
                // Entries before the first removal are never adjusted, because IsRemove is still
                // false when they are visited.
                if (IsRemove && animationModels[i].AnimationIndex > RemoveIndex)
                {
                    animationModels[i].AnimationIndex -= RemoveCount;
                }
            }

            _designerCanvas.AnimationService.AnimationIndex = animationModels.Count > 0 ? animationModels[animationModels.Count - 1].AnimationIndex + 1 : 1;
        }
        #endregion

        #endregion
        #endregion
        #endregion
        #endregion
    }
}
