/*
 * Holds one animation entry for a designer item, plus a table of display labels for each item
 * type. AnimationModel stores the entry's name, index, item name, storyboard, target item,
 * animation type and focus flag. Only the name, index and item name setters raise change
 * notification through Notify, so bindings to the other properties do not refresh on assignment.
 * AnimationName fills a dictionary from DesignerItemType to label in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Core.Model
{
    /// <summary>
    /// 动画实体类
    /// </summary>
    public class AnimationModel : ObservableObject
    {
        #region 属性设置

        private String _animationName;

        public String AnimationName
        {
            get { return _animationName; }
            set
            {
                _animationName = value;
                // Notify takes the property name as a string literal, so renaming the property
                // means updating this string as well.
                Notify("AnimationName");
            }
        }

        private int _animationindex;

        public int AnimationIndex
        {
            get { return _animationindex; }
            set
            {
                _animationindex = value;
                Notify("AnimationIndex");
            }
        }

        /// <summary>
        /// Starts false, and the setter stores the value without raising a notification.
        /// </summary>
        private bool isFocused = false;

        public bool IsFocused
        {
            get { return isFocused; }
            set { isFocused = value; }
        }

        private String _itemName;

        public String ItemName
        {
            get { return _itemName; }
            set
            {
                _itemName = value;
                Notify("ItemName");
            }
        }

        private Storyboard _itemStoryboard;
        /// <summary>
        /// 动画类型
        /// </summary>
        public Storyboard ItemStoryboard
        {
            // Created lazily: the first read, or the first read after null was assigned, stores a
            // new empty Storyboard, so callers never get null back.
            get 
            {
                if (_itemStoryboard == null)
                {
                    _itemStoryboard = new Storyboard();
                }
                return _itemStoryboard;
            }
            set
            {
                _itemStoryboard = value;
            }
        }

        private DesignerItem _designerItem;
        /// <summary>
        /// 元素类型
        /// </summary>
        public DesignerItem AnimationItem
        {
            // The designer item the animation belongs to; it stays null until assigned and raises
            // no notification when changed.
            get { return _designerItem; }
            set { _designerItem = value; }
        }

        private AnimationType _animationType;

        public AnimationType AnimationType
        {
            get { return _animationType; }
            set { _animationType = value; }
        }
        #endregion
    }
    /// <summary>
    /// Gives each DesignerItemType a Chinese label for that kind of item.
    /// </summary>
    public class AnimationName
    {
        /// <summary>
        /// Each instance builds its own dictionary, and the public setter can replace it whole,
        /// which drops the 33 entries added by the constructor.
        /// </summary>
        private Dictionary<DesignerItemType, string> animationNameCache = new Dictionary<DesignerItemType, string>();

        public Dictionary<DesignerItemType, string> AnimationNameCache
        {
            get { return animationNameCache; }
            set { animationNameCache = value; }
        }
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each type may appear only once here. Reading
        /// an unlisted type through the indexer throws KeyNotFoundException, so use TryGetValue for
        /// types that may be missing.
        /// </summary>
        public AnimationName()
        {
            AnimationNameCache.Add(DesignerItemType.TextEditor, "文本框");
            AnimationNameCache.Add(DesignerItemType.TestQuestion, "试题");
            AnimationNameCache.Add(DesignerItemType.Table, "表格");
            AnimationNameCache.Add(DesignerItemType.Shape, "图形");
            AnimationNameCache.Add(DesignerItemType.Line, "线性图形");
            AnimationNameCache.Add(DesignerItemType.PlateContent, "内容板式");
            AnimationNameCache.Add(DesignerItemType.PlateImage, "图片板式");
            AnimationNameCache.Add(DesignerItemType.PlateMedia, "视频板式");
            AnimationNameCache.Add(DesignerItemType.Image, "图片文件");
            AnimationNameCache.Add(DesignerItemType.Media, "视频文件");
            AnimationNameCache.Add(DesignerItemType.Flash, "Flash文件");
            AnimationNameCache.Add(DesignerItemType.Audio, "音频文件");
            AnimationNameCache.Add(DesignerItemType.Other, "其它文件");
            AnimationNameCache.Add(DesignerItemType.Group, "组合");
            AnimationNameCache.Add(DesignerItemType.Resource, "资源");
            AnimationNameCache.Add(DesignerItemType.MathFomulor, "公式");
            AnimationNameCache.Add(DesignerItemType.ReferenceMaterials, "教材课件");
            AnimationNameCache.Add(DesignerItemType.PPT, "PPT");
            AnimationNameCache.Add(DesignerItemType.Gallery, "画廊");
            AnimationNameCache.Add(DesignerItemType.TimeAxis, "时间轴");
            AnimationNameCache.Add(DesignerItemType.KnowledgeTree, "知识树");
            AnimationNameCache.Add(DesignerItemType.Dial, "转盘");
            AnimationNameCache.Add(DesignerItemType.Flop, "翻牌");
            AnimationNameCache.Add(DesignerItemType.CefGlueBrowser, "词典");
            AnimationNameCache.Add(DesignerItemType.Classification, "分类题");
            AnimationNameCache.Add(DesignerItemType.ChemistryTool, "化学仪器");
            AnimationNameCache.Add(DesignerItemType.PhysicalTool, "物理仪器");
            AnimationNameCache.Add(DesignerItemType.ClozeTest, "完形填空");
            AnimationNameCache.Add(DesignerItemType.SortQuestion, "排序题");
            AnimationNameCache.Add(DesignerItemType.AtomicStructureTool, "原子结构");
            AnimationNameCache.Add(DesignerItemType.ObjectiveFillTest, "客观填空");
            AnimationNameCache.Add(DesignerItemType.FillTest, "选词填空");
            AnimationNameCache.Add(DesignerItemType.MakeSentence, "连词成句");          
        }
    }
}
