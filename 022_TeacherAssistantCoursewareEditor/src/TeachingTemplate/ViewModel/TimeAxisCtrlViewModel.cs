/*
 * Runs a timeline gallery that keeps every node in _imgContentList but shows at most four at once
 * in _imgContentListShow. That visible window starts at full-list position IndexBegin, and
 * SelectIndex is the selected node's slot inside it. Selection goes through SelectContent, which
 * marks the node, fills an empty window and then calls NodeSelected to slide the window one step
 * when the selection reaches an edge. SetOptions grows or shrinks the full list and repositions
 * the window. RestoreSelect rebuilds the window from a saved start and slot, and Next steps
 * forward, shifting the window itself at the last slot.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    public class TimeAxisCtrlViewModel : GalleryCtrlViewModel
    {
        #region TimeAxisCtrlViewModel层属性

        #region TimeAxisContentViewModel属性

        /// <summary>
        /// Typed view of SelectedImgContent: the getter yields null when the selection is not a
        /// TimeAxisContentViewModel, and the setter goes through the base selection path before
        /// raising its own change notice.
        /// </summary>
        [XmlIgnore]
        public TimeAxisContentViewModel SelectedTimeAxisContent
        {
            get { return SelectedImgContent as TimeAxisContentViewModel; }
            set
            {
                SelectedImgContent = value;
                Notify("SelectedTimeAxisContent");
            }
        }

        #endregion

        #endregion

        #region TimeAxisCtrlViewModel层方法

        public override string SerializeToXml()
        {
            return TeachingTemplateSerializeHelper.SerializeDataContractToXml(this, typeof(TimeAxisCtrlViewModel));
        }

        #endregion

        #region 初始化字段
        /// <summary>
        /// 初始化字段
        /// </summary>
        protected override void InitField()
        {
            base.InitField();
            // Timeline defaults are left placement, an auto-play interval of 10 and between 2 and
            // 40 nodes; SetOptions checks the node count against those bounds to set CanAddNum and
            // CanSubNum.
            IsLeft = true;
            GLocation = "Left";
            _typeName = typeof (TimeAxisCtrlViewModel).ToString();
            _autoPlayInterval = 10;
            MinCount = 2;
            MaxCount = 40;
        }
        #endregion


        #region 初始化ImgContent
        /// <summary>
        /// 初始化ImgContent
        /// </summary>
        /// <returns></returns>
        protected override ImageContentViewModel InitContent()
        {
            // New nodes copy the course, current item and display mode so they match existing
            // ones; SelectContent reapplies the last two on each selection.
            return new TimeAxisContentViewModel()
            {
                Course = this.Course,
                CurDesItem = this.CurDesItem,
                TempType =this.DisplayMode
            };
        }
        #endregion

        /// <summary>
        /// Raises the selection-changed event with the whole gallery as argument, not the selected
        /// node.
        /// </summary>
        protected override void SelectedContentChangedCommandExecute(object obj)
        {
            DoSelectedContentChangedEvent(this);
        }

        /// <summary>
        /// Window width: at most four nodes are visible at once, and every window rebuild stops at
        /// this count.
        /// </summary>
        protected override int ShowCount
        {
            get { return 4; }
        }

        /// <summary>
        /// Slides the window one node when the selection sits at an edge, so a neighbour stays
        /// visible beside it. Nothing moves when DefaultNum is at most ShowCount.
        /// </summary>
        public void NodeSelected()
        {
            if (DefaultNum <= ShowCount)
            {
                return;
            }

            // Captured before the window is edited, so the right-edge branch uses the count from
            // before its removal.
            var shownCount = ImgContentListShow.Count;

            // Left edge: with IndexBegin 2 and window [2..5], IndexBegin becomes 1, node 5 leaves
            // and node 1 enters at the front, so the selected node 2 now sits at slot 1.
            if (SelectIndex == 0)
            {
                if (IndexBegin > 0)
                {
                    var tempindex = --IndexBegin;

                    if (tempindex < 0)
                    {
                        return;
                    }
                    _imgContentListShow[_imgContentListShow.Count - 1].Show = false;
                    _imgContentListShow.RemoveAt(_imgContentListShow.Count - 1);
                    _imgContentListShow.Insert(0, _imgContentList[tempindex]);
                    _imgContentListShow[0].Show = true;
                    SelectIndex = 1;
                }
            }
            else if (SelectIndex >= shownCount - 1)
            {
                // Right edge, taken only in slot 3 with a node left past it. With DefaultNum 10
                // and window [0..3], node 0 leaves and IndexBegin becomes 1. Node 1+3=4 is
                // appended, since the window holds 3 after removal, and SelectIndex becomes 4-2=2,
                // still node 3.
                if (SelectIndex == ShowCount - 1 && IndexBegin + SelectIndex < DefaultNum - 1)
                {
                    _imgContentListShow[0].Show = false;
                    _imgContentListShow.RemoveAt(0);

                    _imgContentListShow.Add(_imgContentList[(++IndexBegin) + _imgContentListShow.Count]);
                    _imgContentListShow[_imgContentListShow.Count - 1].Show = true;

                    SelectIndex = shownCount - 2;
                }
            }
        }

        [XmlIgnore]
        public override ImageContentViewModel SelectedImgContent
        {
            get { return _selectedImgContent; }
            set
            {
                SelectContent(value);
            }
        }

        /// <summary>
        /// Central selection path; passing false for raiseNodeSelected skips the window slide, and
        /// a null value is ignored.
        /// </summary>
        void SelectContent(ImageContentViewModel value, bool raiseNodeSelected = true)
        {
            if (value == null)
                return;

            if (value != null && value.GetShowImage())
            {
                ShowMainImage(value.ContentImageName);
            }
            // Clearing every flag first leaves only one node in the full list marked as selected.
            foreach (var item in ImgContentList)
            {
                item.IsSelected = false;
            }

            value.IsSelected = true;
            
            _selectedImgContent = value;
            // An empty window, as before the first selection, is filled with up to ShowCount nodes
            // from IndexBegin, and only those are flagged Show.
            if (_imgContentListShow.Count == 0)
            {
                _imgContentList.ToList().ForEach(m => m.Show = false);
                for (int i = IndexBegin; i < _imgContentList.Count && _imgContentListShow.Count < ShowCount; i++)
                {
                    _imgContentListShow.Add(_imgContentList[i]);
                    _imgContentList[i].Show = true;
                }
            }

            // Yields -1 when the node lies outside the current window.
            SelectIndex = _imgContentListShow.IndexOf(_selectedImgContent);
           
            Notify("SelectedImgContent"); 
            
            if (raiseNodeSelected)
            {
                NodeSelected();
            }
            //重置增加属性,防止程序故障，报异常情况
            SelectedImgContent.CurDesItem = this.CurDesItem;
            SelectedImgContent.TempType = this.DisplayMode;
            SelectedImgContent.SetShowText();

        }

        #region 设置各种选项

        /// <summary>
        /// 设置各种选项
        /// </summary>
        /// <param name="num">子项数量</param>
        public override void SetOptions(int num)
        {
            // Growing appends new nodes at the end and adds each to the window only while it has
            // room; the selection is then kept visible and NodeSelected may slide the window. A
            // num equal to the current count only updates the add and remove flags.
            int tempcount = _imgContentList.Count;
            if (num > tempcount)
            {
                for (int i = 0; i < num - tempcount; i++)
                {
                    ImageContentViewModel vm = InitContent();
                    _imgContentList.Add(vm);
                    if (_imgContentListShow.Count < ShowCount)
                    {
                        vm.Show = true;
                        _imgContentListShow.Add(vm);
                    }
                    DoAddImageContentEvent(_imgContentList[_imgContentList.Count - 1]);
                }

                // A selection outside the window is replaced through the setter by the first
                // visible node.
                if (!_imgContentListShow.Contains(SelectedImgContent))
                {
                    SelectedImgContent = _imgContentListShow[0];
                }

                NodeSelected();
            }
            else if (num < tempcount)
            {
                // Shrinking removes nodes from the end of the list.
                for (int i = 0; i < tempcount - num; i++)
                {
                    _imgContentList.RemoveAt(tempcount - i - 1);
                }
                // Four nodes or fewer all fit, so the window becomes the whole list from position
                // 0.
                if (num <= ShowCount)
                {
                    _imgContentListShow.Clear();
                   
                    _imgContentList.ToList().ForEach(m =>
                    {
                        m.Show = true;
                        _imgContentListShow.Add(m);
                    });
                    IndexBegin = 0;
                }
                else
                {
                    // When the window reaches past the new end, it is rebuilt to end on the last
                    // node. With 10 nodes, window [5..8] and num 7, lastIndex 8 exceeds 6, so
                    // IndexBegin becomes 3 and the window is [3..6].
                    int lastIndex = IndexBegin + _imgContentListShow.Count - 1;
                    if (lastIndex > num - 1)
                    {
                        _imgContentListShow.Clear();
                        _imgContentList.ToList().ForEach(m => m.Show = false);
                        IndexBegin = num - ShowCount;
                        for (int i = IndexBegin; i < _imgContentList.Count; i++)
                        {
                            if (_imgContentListShow.Count >= ShowCount) break;
                            _imgContentList[i].Show = true;
                            _imgContentListShow.Add(_imgContentList[i]);
                        }

                    }
                }
                // A removed selection falls back to the last visible node; otherwise only its slot
                // index is refreshed.
                if (!_imgContentListShow.Contains(SelectedImgContent))
                {
                    SelectedImgContent = _imgContentListShow.Last();
                }
                else
                {
                    SelectIndex = _imgContentListShow.IndexOf(SelectedImgContent);
                }
            }
            CanAddNum = num < MaxCount;
            CanSubNum = num > MinCount;
        }
        #endregion

        /// <summary>
        /// Reapplies a saved window start and slot. The window is rebuilt only when reload is set
        /// or the start differs; otherwise only a changed slot is reselected. Selecting through the
        /// setter runs NodeSelected, which may slide the window again.
        /// </summary>
        protected override void RestoreSelect(int selectIndex, int indexBegin, bool reload = false)
        {
            if (_imgContentList.Count == 0)
            {
                return;
            }
            if (reload || IndexBegin != indexBegin)
            {
                IndexBegin = indexBegin;
                _imgContentListShow.Clear();
                _imgContentList.ToList().ForEach(m =>
                    {
                        m.Show = false;
                    });

                for (int i = IndexBegin; i < _imgContentList.Count; i++)
                {
                    if (_imgContentListShow.Count >= ShowCount) break;
                    _imgContentListShow.Add(_imgContentList[i]);
                    _imgContentList[i].Show = true;
                }
                SelectIndex = selectIndex;
                SelectedImgContent = _imgContentListShow[SelectIndex];
            }
            else
            {
                if (SelectIndex != selectIndex)
                {
                    SelectIndex = selectIndex;
                    SelectedImgContent = _imgContentListShow[SelectIndex];
                }
            }
        }

        /// <summary>
        /// Steps the selection one slot forward; past the end of the window it stays on the last
        /// slot.
        /// </summary>
        protected override void Next()
        {
            SelectIndex++;
            if (SelectIndex >= _imgContentListShow.Count)
            {
                SelectIndex = _imgContentListShow.Count - 1;
                return;
            }
            if (SelectIndex < ShowCount-1)
            {
                SelectContent(_imgContentListShow[SelectIndex], true);
               
            }
            else if (SelectIndex == ShowCount-1)
            {
                // At the last slot with nodes remaining, the window is shifted here directly. The
                // first node leaves, IndexBegin grows by one, the node at SelectIndexAll is
                // appended and the selection moves to slot 2.
                if (SelectIndexAll < DefaultNum - 1)
                {
                    _imgContentListShow[0].Show = false;
                    _imgContentListShow.RemoveAt(0);

                    IndexBegin++;
                    _imgContentListShow.Add(_imgContentList[SelectIndexAll]);
                    _imgContentListShow[_imgContentListShow.Count - 1].Show = true;
                    SelectIndex = ShowCount - 2;
                    SelectContent(_imgContentListShow[SelectIndex]);
                }
                else
                {
                    SelectIndex = ShowCount - 1;
                    SelectContent(_imgContentListShow[SelectIndex], true);
                }
            }
        }
    }
}
