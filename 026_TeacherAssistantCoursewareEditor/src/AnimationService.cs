/*
 * Keeps the animation models of one designer canvas and turns them into WPF storyboards for
 * playback. Models that share an AnimationIndex form a group that plays together, and the
 * ascending order of those indices sets the play order. PreviewItemsAnimation and
 * SortPreviewAllAnimation build one storyboard that starts each group a second after the previous
 * one. BeginItemsAnimation and BackoffAnimation step through the groups one at a time, sharing
 * currentItemBeginIndex, lstHiddenItem and IsComplete. Most removal paths shift or renumber the
 * remaining indices so an emptied group leaves no gap, and CaseAnimation turns each model into a
 * keyframe animation on opacity or a vertical translate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// 全局动画服务类
    /// </summary>
    public class AnimationService
    {
        #region  属性

        /// <summary>
        /// Holds every animation model of this canvas; the playback methods sort by AnimationIndex
        /// before grouping, so the list's own order does not set the play order.
        /// </summary>
        private List<AnimationModel> _listAnimationModel;

        /// <summary>
        /// 动画模型
        /// </summary>
        public List<AnimationModel> ListAnimationModel
        {
            get
            {
                // The list is recreated lazily, so setting the property to null gives an empty
                // list on the next read rather than a null.
                if (_listAnimationModel == null)
                {
                    _listAnimationModel = new List<AnimationModel>();
                }
                return _listAnimationModel;
            }
            set { _listAnimationModel = value; }
        }

        /// <summary>
        /// 动画序号
        /// </summary>
        private int _animationIndex = 1;

        /// <summary>
        /// Counter that starts at 1; DeleteItem lowers it by the number of indices that an
        /// element's removal leaves empty, keeping it in step with the renumbered models.
        /// </summary>
        public int AnimationIndex
        {
            get
            {
                return _animationIndex;
            }
            set { _animationIndex = value; }
        }

        private int _groupkey = 1;
        /// <summary>
        /// 分组键
        /// </summary>
        public int Groupkey
        {
            get { return _groupkey; }
            set { _groupkey = value; }
        }
        #endregion

        #region 字段

        /// <summary>
        /// 播放前处于隐藏状态的元件
        /// </summary>
        private List<DesignerItem> lstHiddenItem = new List<DesignerItem>();
        /// <summary>
        /// 画板
        /// </summary>
        private DesignerCanvas designerCanvas;

        /// <summary>
        /// 动画延时
        /// </summary>
        double dKeyTime;

        /// <summary>
        /// 当前播放动画序号
        /// </summary>
        public int currentItemBeginIndex;

        /// <summary>
        /// 动画是否播放完毕
        /// </summary>
        public bool IsComplete;

        /// <summary>
        /// 飞入飞出最大高度
        /// </summary>
        double FlyHeight;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="canvas"></param>
        public AnimationService(DesignerCanvas canvas)
        {
            // The canvas is kept for ComponsitAnimation, which asks GroupService for group members
            // on it, and for ClearItemAnimation, which edits the model list of the canvas's
            // AnimationService.
            this.designerCanvas = canvas;
            // Starts empty, so playing before any CreateAnimation call finds no groups.
            ListAnimationModel = new List<AnimationModel>();
        }

        #endregion

        #region 动画预览
        /// <summary>
        /// 播放元件动画
        /// </summary>
        /// <param name="flyHeight">飞入飞出最大高度</param>
        public void PreviewItemsAnimation(double flyHeight)
        {
            // Only models whose element is selected take part. Start times go by group position,
            // not index value: with selected models at indices 1, 1 and 4, both index-1 timelines
            // start at 0 s and the index-4 one at 1 s. NotifyButtonEnable(true) is raised when the
            // combined storyboard completes, straight away when nothing is selected, or after an
            // error is logged.
            try
            {
                FlyHeight = flyHeight;
                // Keyframes are placed relative to dKeyTime, and it is only ever set to 0 here, so
                // each element animation starts at its own timeline's BeginTime.
                dKeyTime = 0;
                Storyboard boradAll = new Storyboard();
                var begintime = 0;
                // Ordering before grouping makes the groups come out in ascending index order,
                // which the loop below relies on when it hands out start times.
                var lstama = ListAnimationModel.Where(q => q.AnimationItem.IsSelected)
                    .OrderBy(q => q.AnimationIndex).GroupBy(q => q.AnimationIndex);
                boradAll.Completed -= sb_Completed;
                boradAll.Completed += sb_Completed;
                if (lstama.ToList().Count > 0)
                {
                    for (int i = 0; i < lstama.ToList().Count; i++)
                    {
                        foreach (var item in lstama.ToList()[i])
                        {
                            // CaseAnimation appends a freshly built keyframe animation to the
                            // model's own storyboard; the first child of that storyboard is then
                            // taken and added to the combined one.
                            CaseAnimation(item, item.ItemStoryboard);
                            var timeline = item.ItemStoryboard.Children[0];
                            timeline.BeginTime = TimeSpan.FromSeconds(begintime);
                            // FillBehavior.Stop releases the animated property when the timeline
                            // ends, so after preview the elements show their unanimated opacity
                            // and position instead of the last frame.
                            timeline.FillBehavior = FillBehavior.Stop;
                            boradAll.Children.Add(timeline);
                        }

                        // begintime is an int, so groups are spaced exactly one second apart;
                        // element animations last 0.5 s, and the fade-in-and-out lasts 1 s, so a
                        // group has ended by the time the next starts.
                        begintime++;
                    }

                    boradAll.FillBehavior = FillBehavior.Stop;
                    // The Completed event fires once the last group's timeline ends, and
                    // sb_Completed then re-enables the button.
                    boradAll.Begin();
                }
                else
                {
                    // With no selected models nothing plays, so the button is re-enabled at once
                    // instead of waiting for a Completed event that will not come.
                    if (NotifyButtonEnable != null)
                    {
                        NotifyButtonEnable(true);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown; the button state is restored so the caller
                // is not left waiting for a completion.
                Log.Error("PreviewItemsAnimation Error[{0}].", ex.Message);
                if (NotifyButtonEnable != null)
                {
                    NotifyButtonEnable(true);
                }
            }
        }

        /// <summary>
        /// Shared Completed handler of the preview storyboards; it forwards true to
        /// NotifyButtonEnable only when a subscriber is attached.
        /// </summary>
        void sb_Completed(object sender, EventArgs e)
        {
            if (NotifyButtonEnable != null)
            {
                NotifyButtonEnable(true);
            }
        }
        #endregion

        #region 创建，修改动画

        /// <summary>
        /// 排序动画
        /// </summary>
        public List<AnimationModel> SortAnimation()
        {
            // Duplicates are dropped with the List_User_DistinctBy_AnimationIndex comparer, and
            // the survivors, sorted, give the old index of each new group number by list position.
            List<AnimationModel> listam = this.ListAnimationModel;
            listam = listam.Distinct(new List_User_DistinctBy_AnimationIndex()).ToList();
            listam = listam.OrderBy(t => t.AnimationIndex).ToList();
            // Every stored model takes the new number of its group.
            var oldIndexes = listam.Select(t => t.AnimationIndex).ToList();
            // When the comparer keeps one model per index, stored indices 2, 2 and 5 give
            // oldIndexes [2, 5], so they become 1, 1 and 2. The returned models are the same
            // objects held in ListAnimationModel, so ChangedIndex's numbering lands on stored
            // models too.
            foreach (var am in this.ListAnimationModel)
            {
                am.AnimationIndex = oldIndexes.IndexOf(am.AnimationIndex) + 1;
            }
            listam = ChangedIndex(listam);
            return listam;
        }

        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="am"></param>
        /// <returns></returns>
        private List<AnimationModel> ChangedIndex(List<AnimationModel> am)
        {
            // Numbers the models by list position from 1, writing into the models themselves; an
            // empty list comes back unchanged.
            for (int i = 0; i < am.Count; i++)
            {
                am[i].AnimationIndex = i + 1;
            }

            return am;
        }
        /// <summary>
        /// 创建动画
        /// </summary>
        public void CreateAnimation(AnimationModel animationModel)
        {
            // dKeyTime is reset here as well, so keyframes built later start at 0.
            dKeyTime = 0;
            // A model named "无" is not stored, so that name never adds an entry to the list.
            if (animationModel.AnimationName == "无")
                return;
            ListAnimationModel.Add(animationModel);
            // Stop makes the storyboard release its values when it ends rather than hold the final
            // frame.
            animationModel.ItemStoryboard.FillBehavior = FillBehavior.Stop;
        }

        /// <summary>
        /// 修改动画
        /// </summary>
        public void ModifyAnimation(AnimationModel animationModel)
        {
            try
            {
                // Choosing "无" removes the model; if no model is left at its index, every later
                // index moves down by one, e.g. removing the only model at 2 from 1, 2, 3, 3 gives
                // 1, 2, 2.
                if (animationModel.AnimationName == "无")
                {
                    if (ListAnimationModel.Count > 0)
                    {
                        ListAnimationModel.Remove(animationModel);
                        var sameIndexModels = ListAnimationModel.Where(q => q.AnimationIndex == animationModel.AnimationIndex);
                        if (sameIndexModels.ToList().Count == 0)
                        {
                            var laterModels = ListAnimationModel.Where(q => q.AnimationIndex > animationModel.AnimationIndex);
                            // The Where is evaluated lazily while the loop lowers AnimationIndex,
                            // but each model is tested before its own decrement and other models'
                            // values do not affect the test, so each later model is lowered
                            // exactly once.
                            foreach (var item in laterModels)
                            {
                                item.AnimationIndex = item.AnimationIndex - 1;
                            }
                        }
                    }
                }
                else
                {
                    // For any other name the old keyframes are dropped, so for a name
                    // CaseAnimation recognises the next build adds the only child, and Children[0]
                    // read by the preview methods is that rebuilt animation.
                    animationModel.ItemStoryboard.Children.Clear();
                    animationModel.ItemStoryboard.FillBehavior = FillBehavior.Stop;
                }
            }
            catch (Exception ex)
            {
                Log.Error("PreviewItemsAnimation Error[{0}].", ex.Message);
            }
        }

        /// <summary>
        /// 删除元件执行此方法
        /// </summary>
        /// <param name="lstDesItem">集合元件</param>
        public void DeleteItem(List<DesignerItem> lstDesItem)
        {
            try
            {
                // A null list does nothing. Elements are handled one after another, so each later
                // element sees indices already shifted for the earlier ones.
                if (lstDesItem != null)
                {
                    foreach (DesignerItem item in lstDesItem)
                    {
                        var lstam = ListAnimationModel.Where(q => q.AnimationItem.Equals(item));
                        int number = 0;
                        if (lstam.ToList().Count > 0)
                        {
                            number = lstam.ToList().Count;
                            // Every other model moves down by the number of this element's indices
                            // below it that no other element shares. Example: if the element has
                            // two models at indices 2 and 3, the model at 5 becomes 3.
                            var emptied = lstam.Select(n => n.AnimationIndex).Distinct()
                                .Where(idx => !ListAnimationModel.Any(o => o.AnimationIndex == idx && !o.AnimationItem.Equals(item))).ToList();
                            // The element's own models are left out of the shift because they are
                            // removed right after.
                            var query = ListAnimationModel.Where(q => !q.AnimationItem.Equals(item));
                            foreach (var otherModel in query.ToList())
                            {
                                otherModel.AnimationIndex = otherModel.AnimationIndex - emptied.Count(idx => idx < otherModel.AnimationIndex);
                            }
                            // In the example above two indices are emptied, so the counter drops
                            // by 2.
                            AnimationIndex -= emptied.Count;
                        }
                        // Runs even when the element has no models, in which case nothing is
                        // removed and no index moves.
                        ListAnimationModel.RemoveAll(t => t.AnimationItem.Equals(item));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("PreviewItemsAnimation Error[{0}].", ex.Message);
            }
        }

        /// <summary>
        /// 动画DIY判断
        /// </summary>
        private void CaseAnimation(AnimationModel animationModel, Storyboard boradShowUp)
        {
            // Dispatches on AnimationType first and on the name second; a type or name not handled
            // below leaves the storyboard unchanged.
            var strName = animationModel.AnimationName;

            switch (animationModel.AnimationType)
            {
                case AnimationType.ShowUp:
                    ShowUpCaseAnimation(strName, animationModel.AnimationItem, boradShowUp);
                    break;
                case AnimationType.Stress:
                    StressCaseAnimation(strName, animationModel.AnimationItem, boradShowUp);
                    break;
                case AnimationType.Disappear:
                    DispperCaseAnimation(strName, animationModel.AnimationItem, boradShowUp);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 分组  界面共用
        /// <summary>
        /// 获取动画组的数量
        /// </summary>
        /// <returns></returns>
        public int GetAnimationGroupCount()
        {
            // Counts distinct AnimationIndex values, e.g. indices 1, 1, 2 and 4 give 3; the sort
            // does not change the count. An exception is logged and 0 returned.
            var count = 0;
            try
            {
                var lstamGroup = ListAnimationModel.OrderBy(s => s.AnimationIndex).ToList();
                var lstamGroupResult = lstamGroup.GroupBy(q => q.AnimationIndex);
                count = lstamGroupResult.ToList().Count;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            return count;
        }
        #endregion

        #region 前进后退播放动画

        /// <summary>
        /// 播放元件动画
        /// </summary>
        /// <param name="flyHeight">飞入飞出最大高度</param>
        public void BeginItemsAnimation(double flyHeight)
        {
            // Plays only the group at position currentItemBeginIndex among the index-ordered
            // groups, counting from 0, then advances. Unlike the preview, unselected elements are
            // included. With no models nothing happens and IsComplete keeps its value.
            try
            {
                FlyHeight = flyHeight;
                var lstam = ListAnimationModel.OrderBy(s => s.AnimationIndex).ToList();
                var lstamGroup = lstam.GroupBy(q => q.AnimationIndex);
                if (lstamGroup.ToList().Count > 0)
                {
                    if (currentItemBeginIndex < lstamGroup.ToList().Count)
                    {
                        Storyboard boradAll = new Storyboard();

                        foreach (var item in lstamGroup.ToList()[currentItemBeginIndex])
                        {
                            // Elements hidden before their step are remembered so BackoffAnimation
                            // can hide them again when the step is undone.
                            if ((item.AnimationItem.Visibility == Visibility.Collapsed) ||
                                    item.AnimationItem.Visibility == Visibility.Hidden)
                            {
                                lstHiddenItem.Add(item.AnimationItem);
                            }
                            // The element is made visible before Begin so one that appears with a
                            // fly-in or fade-in is on screen from the first frame.
                            item.AnimationItem.Visibility = Visibility.Visible;
                            CaseAnimation(item, boradAll);
                            // HoldEnd keeps the final keyframe values after the step, so a
                            // faded-out or flown-out element stays that way until a later
                            // storyboard on the same property replaces it.
                            boradAll.FillBehavior = FillBehavior.HoldEnd;
                        }

                        boradAll.Begin();
                        // After the increment the index points at the next group to play, which is
                        // why BackoffAnimation steps back one to reach the group just played.
                        currentItemBeginIndex++;

                        // With three groups, the third call plays position 2, raises the index to
                        // 3 and sets IsComplete; further calls only set IsComplete again.
                        if (currentItemBeginIndex >= lstamGroup.ToList().Count)
                        {
                            IsComplete = true;
                        }
                    }
                    else
                    {
                        IsComplete = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("PreviewItemsAnimation Error[{0}].", ex.Message);
            }
        }

        public void SetHiddenItem()
        {

        }

        /// <summary>
        /// Only models equal to currentAM get IsFocused set to true and every other model gets
        /// false; the grouping does not change which models are visited.
        /// </summary>
        private void CurrentBeginItem(AnimationModel currentAM)
        {
            var lstam = ListAnimationModel.OrderBy(s => s.AnimationIndex).ToList();
            var lstamGroup = lstam.GroupBy(q => q.AnimationIndex);
            for (int i = 0; i < lstamGroup.ToList().Count; i++)
            {
                foreach (var item in lstamGroup.ToList()[i])
                {
                    if (item.Equals(currentAM))
                    {
                        item.IsFocused = true;
                    }
                    else
                    {
                        item.IsFocused = false;
                    }
                }
            }
        }
        /// <summary>
        /// 动画播放上一步
        /// </summary>
        public void BackoffAnimation()
        {
            // Undoes one step of BeginItemsAnimation for the group at the new position; a negative
            // index skips everything. From 0 with three groups the index becomes 1, and from 3
            // after a full run it becomes 2, the last group played.
            if (currentItemBeginIndex >= 0)
            {
                if (currentItemBeginIndex > 0)
                {
                    currentItemBeginIndex--;
                }
                else if (currentItemBeginIndex == 0)
                {
                    // Stepping back from index 0 jumps to the count of groups minus 2, and not
                    // below 0.
                    currentItemBeginIndex = Math.Max(ListAnimationModel.GroupBy(q => q.AnimationIndex).Count() - 2, 0);
                }

                // IsComplete is cleared because a group is again left to play.
                if (IsComplete)
                {
                    IsComplete = false;
                }

                var lstam = ListAnimationModel.OrderBy(s => s.AnimationIndex).ToList();
                var lstamGroup = lstam.GroupBy(q => q.AnimationIndex);
                // Guards against an index past the last group, such as after models were removed
                // following a forward step.
                if (currentItemBeginIndex >= lstamGroup.Count())
                {
                    return;
                }
                foreach (var item in lstamGroup.ToList()[currentItemBeginIndex])
                {
                    // Only elements that were hidden before their step, or models named "飞出" or
                    // "淡出", are restored; other effects in the group stay as they ended.
                    if (lstHiddenItem.Contains(item.AnimationItem) || (item.AnimationName == "飞出") || (item.AnimationName == "淡出"))
                    {
                        // An element that entered with "飞入" or "淡入" is hidden again, matching its
                        // state before the step.
                        if ((item.AnimationName == "飞入") || (item.AnimationName == "淡入"))
                        {
                            item.AnimationItem.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            // Other names are shown again; for "飞出" and "淡出", ResetFlyInAndOut or
                            // ResetFadeInAndOut appends a one-frame keyframe to the model's
                            // storyboard, and that storyboard's first timeline is then started on
                            // its own with HoldEnd.
                            item.AnimationItem.Visibility = Visibility.Visible;
                            Storyboard storyboard = new Storyboard();
                            if (item.AnimationName == "飞出")
                            {
                                ResetFlyInAndOut(item.ItemStoryboard, item.AnimationItem);
                                var timeline = item.ItemStoryboard.Children[0];
                                timeline.BeginTime = TimeSpan.FromSeconds(0);
                                timeline.FillBehavior = FillBehavior.HoldEnd;
                                storyboard.Children.Add(timeline);
                                storyboard.Begin();
                            }
                            if (item.AnimationName == "淡出")
                            {
                                ResetFadeInAndOut(item.ItemStoryboard, item.AnimationItem);
                                var timeline = item.ItemStoryboard.Children[0];
                                timeline.BeginTime = TimeSpan.FromSeconds(0);
                                timeline.FillBehavior = FillBehavior.HoldEnd;
                                storyboard.Children.Add(timeline);
                                storyboard.Begin();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 动画排序预览
        /// <summary>
        /// 排序预览所有动画
        /// </summary>
        public void SortPreviewAllAnimation(double flyheight)
        {
            try
            {
                // Same one-second-per-group schedule as PreviewItemsAnimation, but every model
                // plays whatever its selection state.
                FlyHeight = flyheight;
                var lstam = ListAnimationModel.OrderBy(t => t.AnimationIndex).ToList();
                var lstamGroup = lstam.GroupBy(q => q.AnimationIndex);
                Storyboard boradAll = new Storyboard();
                var begintime = 0.0;
                boradAll.Completed -= sb_Completed;
                boradAll.Completed += sb_Completed;
                if (lstamGroup.ToList().Count > 0)
                {
                    for (int i = 0; i < lstamGroup.Count(); i++)
                    {
                        foreach (var item in lstamGroup.ToList()[i])
                        {
                            CaseAnimation(item, item.ItemStoryboard);
                            var timeline = item.ItemStoryboard.Children[0];
                            timeline.BeginTime = TimeSpan.FromSeconds(begintime);
                            timeline.FillBehavior = FillBehavior.Stop;
                            boradAll.Children.Add(timeline);
                        }

                        begintime++;
                    }

                    boradAll.FillBehavior = FillBehavior.Stop;
                    boradAll.Begin();
                }
                // This runs right after Begin without waiting for the storyboard, and sb_Completed
                // raises it again when the storyboard ends; with no models it runs only here.
                if (NotifyButtonEnable != null)
                {
                    NotifyButtonEnable(true);
                }
            }
            catch (Exception ex)
            {
                Log.Error("PreviewItemsAnimation Error[{0}].", ex.Message);
            }
        }

        #endregion

        #region 组合动画 

        /// <summary>
        /// 组合动画
        /// </summary>
        /// <param name="dItem"></param>
        public void ComponsitAnimation(DesignerItem dItem)
        {
            // Collects the members of dItem's group on this canvas and drops every animation model
            // of those members, so none of those elements keeps an animation.
            List<DesignerItem> lstgroup = GroupService.GetGroupMembers(dItem, designerCanvas).Cast<DesignerItem>().ToList();
            // Renumbering happens only when at least one model was removed.
            var isremoveFlag = false;
            foreach (DesignerItem groupItem in lstgroup)
            {
                var ams = ListAnimationModel.Where(q => q.AnimationItem.Equals(groupItem));
                if (ams.ToList().Count > 0)
                {
                    isremoveFlag = true;
                    foreach (var item in ams.ToList())
                    {
                        ListAnimationModel.Remove(item);
                    }
                }
            }
            //组合动画重新赋值
            if (isremoveFlag)
            {
                // The remaining groups are renumbered 1, 2, 3 … in index order, and models that
                // shared an index keep sharing one.
                var remainingIndexes = ListAnimationModel.Select(q => q.AnimationIndex).Distinct().OrderBy(n => n).ToList();
                // E.g. remaining indices 2, 2 and 5 become 1, 1 and 2.
                for (int i = 0; i < ListAnimationModel.Count; i++)
                {
                    ListAnimationModel[i].AnimationIndex = remainingIndexes.IndexOf(ListAnimationModel[i].AnimationIndex) + 1;
                }
            }
        }
        #endregion
        
        #region 删除动画Clear
        /// <summary>
        /// 删除动画
        /// </summary>
        public void ClearItemAnimation(DesignerItem item)
        {
            // Removes every model of item from the list of the canvas's AnimationService without
            // renumbering, so other models' indices can keep a gap.
            var amm = designerCanvas.AnimationService.ListAnimationModel.Where(q => q.AnimationItem.Equals(item));
            if (amm.ToList().Count > 0)
            {
                // ToList copies the matches first, so Remove does not change the sequence being
                // enumerated.
                foreach (var ammitem in amm.ToList())
                {
                    designerCanvas.AnimationService.ListAnimationModel.Remove(ammitem);
                }
            }
        }
        #endregion

        #region 各种动画函数
        /// <summary>
        /// 出现分类动画
        /// </summary>
        private void ShowUpCaseAnimation(string name, DesignerItem desiItem, Storyboard sb)
        {
            // Only "飞入" and "淡入" build an animation; any other name adds nothing.
            if (name != "无")
            {
                if (name == "飞入")
                {
                    BeginFLyIn(desiItem, sb);
                }
                else if (name == "淡入")
                {
                    BeginFadeIn(desiItem, sb);
                }
            }
        }
        /// <summary>
        /// 强调分类动画
        /// </summary>
        private void StressCaseAnimation(string name, DesignerItem desiItem, Storyboard sb)
        {
            // Only "闪烁" and "淡入淡出" build an animation; any other name adds nothing.
            if (name != "无")
            {
                if (name == "闪烁")
                {
                    BeginFlash(desiItem, sb);
                }
                else if (name == "淡入淡出")
                {
                    BeginFadeInAndOut(desiItem, sb);
                }
            }
        }
        /// <summary>
        /// 消失分类动画
        /// </summary>
        private void DispperCaseAnimation(string name, DesignerItem desiItem, Storyboard sb)
        {
            // Only "飞出" and "淡出" build an animation; any other name adds nothing.
            if (name != "无")
            {
                if (name == "飞出")
                {
                    BeginFLyOut(desiItem, sb);
                }
                else if (name == "淡出")
                {
                    BeginFadeOut(desiItem, sb);
                }
            }
        }
        /// <summary>
        /// 飞入动画
        /// </summary>
        private void BeginFLyIn(DesignerItem desiItem, Storyboard sb)
        {
            // Moves translate Y from FlyHeight plus the element's height down to 0, e.g. FlyHeight
            // 600 and height 100 go from 700 to 0 over 0.5 s.
            Fly(FlyHeight + desiItem.ItemArrangementModel.Height, 0, sb, desiItem, dKeyTime);
        }
        /// <summary>
        /// 淡入动画
        /// </summary>
        private void BeginFadeIn(DesignerItem desiItem, Storyboard sb)
        {
            // Opacity goes from 0.01 to 1 over half a second.
            Fade(0.01, 1, sb, desiItem, dKeyTime);
        }
        /// <summary>
        /// 淡出动画
        /// </summary>
        private void BeginFadeOut(DesignerItem desiItem, Storyboard sb)
        {
            // Reverse of the fade-in: opacity goes from 1 to 0.01.
            Fade(1, 0.01, sb, desiItem, dKeyTime);
        }
        /// <summary>
        /// 飞出动画
        /// </summary>
        private void BeginFLyOut(DesignerItem desiItem, Storyboard sb)
        {
            // Reverse of the fly-in: translate Y goes from 0 to FlyHeight plus the element's
            // height.
            Fly(0, FlyHeight + desiItem.ItemArrangementModel.Height, sb, desiItem, dKeyTime);
        }
        /// <summary>
        ///闪烁动画
        /// </summary>
        private void BeginFlash(DesignerItem desiItem, Storyboard sb)
        {
            // Alternates opacity between 1 and 0.3 in 0.1 s steps.
            Flash(0.3, 1, sb, desiItem, dKeyTime);
        }

        /// <summary>
        ///淡入淡出动画
        /// </summary>
        private void BeginFadeInAndOut(DesignerItem desiItem, Storyboard sb)
        {
            // Opacity goes 0.01, 1, 0.01, 1 over one second.
            FadeInAndOut(0.01, 1, sb, desiItem, dKeyTime);
        }

        /// <summary>
        /// 飞入飞出动画
        /// </summary>
        /// <param name="value1">第一帧图像的位置（高度）</param>
        /// <param name="value2">第二帧图像的位置（高度）</param>
        /// <param name="sb">动画画板</param>
        /// <param name="targetObject">动画目标元素</param>
        /// <param name="keyTime">动画开始时间</param>
        public void Fly(double value1, double value2, Storyboard sb, DependencyObject targetObject, double keyTime = 0)
        {
            // value1 is set at keyTime and value2 half a second later; with no easing function the
            // keyframes interpolate linearly. The path targets the Y of the second child of a
            // TransformGroup render transform, so the element needs a TranslateTransform at index
            // 1 of that group for the path to resolve when the storyboard begins.
            DoubleAnimationUsingKeyFrames douika = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame kf1 = new EasingDoubleKeyFrame();
            kf1.Value = value1;
            kf1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime));

            EasingDoubleKeyFrame kf2 = new EasingDoubleKeyFrame();
            kf2.Value = value2;
            kf2.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 0.5));

            douika.KeyFrames.Add(kf1);
            douika.KeyFrames.Add(kf2);

            Storyboard.SetTarget(douika, targetObject);
            Storyboard.SetTargetProperty(douika, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            sb.Children.Add(douika);
        }

        /// <summary>
        /// 淡入/淡出动画
        /// </summary>
        /// <param name="value1">第一帧的不透明度</param>
        /// <param name="value2">第二帧的不透明度</param>
        /// <param name="sb">动画画板</param>
        /// <param name="targetObject">动画目标元素</param>
        /// <param name="keyTime">动画开始时间</param>
        private void Fade(double value1, double value2, Storyboard sb, DependencyObject targetObject, double keyTime = 0)
        {
            // Same two-frame timing as Fly but on Opacity; target and property are set after the
            // animation is added, which still takes effect because the storyboard reads them when
            // it begins.
            DoubleAnimationUsingKeyFrames douika = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame kf1 = new EasingDoubleKeyFrame();
            kf1.Value = value1;
            kf1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime));

            EasingDoubleKeyFrame kf2 = new EasingDoubleKeyFrame();
            kf2.Value = value2;
            kf2.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 0.5));

            douika.KeyFrames.Add(kf1);
            douika.KeyFrames.Add(kf2);
            sb.Children.Add(douika);

            Storyboard.SetTarget(douika, targetObject);
            Storyboard.SetTargetProperty(douika, new PropertyPath("(UIElement.Opacity)"));
        }

        /// <summary>
        /// 闪烁动画
        /// </summary>
        /// <param name="value1">低不透明度</param>
        /// <param name="value2">高不透明度</param>
        /// <param name="sb">动画画板</param>
        /// <param name="targetObject">动画目标元素</param>
        /// <param name="keyTime">动画开始时间</param>
        private void Flash(double value1, double value2, Storyboard sb, DependencyObject targetObject, double keyTime = 0)
        {
            // The first frame uses value2: with 0.3 and 1, opacity goes from its current value to
            // 1 at 0.1 s, then 0.3, 1 and 0.3, and ends at 1 at 0.5 s.
            DoubleAnimationUsingKeyFrames douika = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame kf1 = new EasingDoubleKeyFrame();
            kf1.Value = value2;
            kf1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 0.1));

            EasingDoubleKeyFrame kf2 = new EasingDoubleKeyFrame();
            kf2.Value = value1;
            kf2.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 0.2));

            EasingDoubleKeyFrame kf3 = new EasingDoubleKeyFrame();
            kf3.Value = value2;
            kf3.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 0.3));

            EasingDoubleKeyFrame kf4 = new EasingDoubleKeyFrame();
            kf4.Value = value1;
            kf4.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 0.4));

            EasingDoubleKeyFrame kf5 = new EasingDoubleKeyFrame();
            kf5.Value = value2;
            kf5.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 0.5));

            douika.KeyFrames.Add(kf1);
            douika.KeyFrames.Add(kf2);
            douika.KeyFrames.Add(kf3);
            douika.KeyFrames.Add(kf4);
            douika.KeyFrames.Add(kf5);
            sb.Children.Add(douika);

            Storyboard.SetTarget(douika, targetObject);
            Storyboard.SetTargetProperty(douika, new PropertyPath("(UIElement.Opacity)"));
        }

        /// <summary>
        /// 淡入淡出动画
        /// </summary>
        /// <param name="value1">低不透明度</param>
        /// <param name="value2">高不透明度</param>
        /// <param name="sb">动画画板</param>
        /// <param name="targetObject">动画目标元素</param>
        /// <param name="keyTime">动画开始时间</param>
        private void FadeInAndOut(double value1, double value2, Storyboard sb, DependencyObject targetObject, double keyTime = 0)
        {
            // Four frames: low at keyTime, high at +0.5 s, low at +0.75 s and high at +1 s, twice
            // the length of the other element animations.
            DoubleAnimationUsingKeyFrames douika = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame kf1 = new EasingDoubleKeyFrame();
            kf1.Value = value1;
            kf1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime));

            EasingDoubleKeyFrame kf2 = new EasingDoubleKeyFrame();
            kf2.Value = value2;
            kf2.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 0.5));

            EasingDoubleKeyFrame kf3 = new EasingDoubleKeyFrame();
            kf3.Value = value1;
            kf3.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 0.75));

            EasingDoubleKeyFrame kf4 = new EasingDoubleKeyFrame();
            kf4.Value = value2;
            kf4.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(keyTime + 1));

            douika.KeyFrames.Add(kf1);
            douika.KeyFrames.Add(kf2);
            douika.KeyFrames.Add(kf3);
            douika.KeyFrames.Add(kf4);
            sb.Children.Add(douika);

            Storyboard.SetTarget(douika, targetObject);
            Storyboard.SetTargetProperty(douika, new PropertyPath("(UIElement.Opacity)"));
        }

        /// <summary>
        /// A single frame at time 0 puts translate Y back to 0; it uses the same transform path as
        /// Fly, so the same TransformGroup layout is needed.
        /// </summary>
        private void ResetFlyInAndOut(Storyboard sb, DependencyObject targetObject)
        {
            DoubleAnimationUsingKeyFrames douika = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame kf1 = new EasingDoubleKeyFrame();
            kf1.Value = 0;
            kf1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0));
            douika.KeyFrames.Add(kf1);
            Storyboard.SetTarget(douika, targetObject);
            Storyboard.SetTargetProperty(douika, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            sb.Children.Add(douika);
        }

        /// <summary>
        /// A single frame at time 0 puts opacity back to 1.
        /// </summary>
        private void ResetFadeInAndOut(Storyboard sb, DependencyObject targetObject)
        {
            DoubleAnimationUsingKeyFrames douika = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame kf1 = new EasingDoubleKeyFrame();
            kf1.Value = 1;
            kf1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0));
            douika.KeyFrames.Add(kf1);

            Storyboard.SetTarget(douika, targetObject);
            Storyboard.SetTargetProperty(douika, new PropertyPath("(UIElement.Opacity)"));
            sb.Children.Add(douika);
        }
        /// <summary>
        /// 设置页面动画
        /// </summary>
        /// <param name="anitype"></param>
        /// <param name="canvas"></param>
        public void PageAnimationBegin(string anitype, FrameworkElement canvas, double centerX, double centerY)
        {
            // Only "淡入" and "缩放" are handled; any other string starts nothing.
            switch (anitype)
            {
                case ("淡入"):
                    {
                        PageFadeIn(canvas);
                        break;
                    }

                case "缩放":
                    {
                        PageChangeSize(canvas, centerX, centerY);
                        break;
                    }

                default:

                    break;
            }
        }

        /// <summary>
        /// 淡入动画
        /// </summary>
        /// <param name="canvas"></param>
        private void PageFadeIn(FrameworkElement canvas)
        {
            // Opacity goes from 0.1 to 1.0 over 1.5 s; AccelerationRatio 0.5 spends the first half
            // speeding up, and Stop returns the page to its own opacity afterwards.
            DoubleAnimation motion = new DoubleAnimation(0.1, 1.0, new TimeSpan(0, 0, 0, 1, 500));
            motion.FillBehavior = FillBehavior.Stop;
            motion.AccelerationRatio = 0.5;
            canvas.BeginAnimation(UIElement.OpacityProperty, motion);
        }

        /// <summary>
        /// 缩放动画
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="centerX"></param>
        /// <param name="centerY"></param>
        private void PageChangeSize(FrameworkElement canvas, double centerX, double centerY)
        {
            DoubleAnimationUsingKeyFrames douika = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame kf1 = new EasingDoubleKeyFrame();
            kf1.Value = 1;
            kf1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0));

            EasingDoubleKeyFrame kf2 = new EasingDoubleKeyFrame();
            kf2.Value = 1.2;
            kf2.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.5));

            EasingDoubleKeyFrame kf3 = new EasingDoubleKeyFrame();
            kf3.Value = 1;
            kf3.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1));

            douika.KeyFrames.Add(kf1);
            douika.KeyFrames.Add(kf2);
            douika.KeyFrames.Add(kf3);
            douika.FillBehavior = FillBehavior.Stop;
            ScaleTransform scale = new ScaleTransform();
            // The centre is half of the passed values, e.g. 1024 and 768 give a centre at (512,
            // 384).
            scale.CenterX = centerX / 2;
            scale.CenterY = centerY / 2;
            // The page's existing RenderTransform is replaced by this ScaleTransform.
            canvas.RenderTransform = scale;
            // One keyframe animation drives both axes, 1 to 1.2 and back to 1 over one second, and
            // Stop leaves the scale at its base value of 1 afterwards.
            canvas.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, douika);
            canvas.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, douika);
        }

        #endregion


        /// <summary>
        /// 修改按钮状态的代理
        /// </summary>
        public delegate void NotifyButtonEnableDelegate(bool isenable);
        /// <summary>
        /// 启用播放按钮委托
        /// </summary>
        public NotifyButtonEnableDelegate NotifyButtonEnable;

        /// <summary>
        /// 初始化动画
        /// </summary>
        /// <param name="course"></param>
        public void InitAnimation(Courseware course)
        {
            // Resets the step position on every page's canvas so stepped playback starts again at
            // the first group.
            for (int i = 0; i < course.PageList.Count; i++)
            {
                course.PageList[i].DesingerCanvas.AnimationService.currentItemBeginIndex = 0;
            }
        }
    }
}
