/*
 * Plain data holders for a page-based document. A page carries a background image path, a
 * transition animation name and a list of items. Each item carries its type, geometry, optional
 * text, line and media properties, and its animation parameters. No type has behavior: callers set
 * and read the public members directly.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Media;

namespace Quanevel.Common.Office
{
    public class ItemInfo
    {
        public string url;
        public int LinkPageNum;

        public string Filepath;

        public ItemMediaPro ItemMediaPro;

        public string ItemType;

        public ItemTextPropertys ItemTextProperty;

        public ItemPropertys ItemProperty;

        public ItemLinePropertys LineProperty;

        public string H5Image;

        public int OrderIndex = 100000;

        /// <summary>
        /// Initialized here, so a new item starts with an empty list rather than null and
        /// animations can be added without a check.
        /// </summary>
        public List<itemAnimationParas> AnimationParasList = new List<itemAnimationParas>();
    }


    public class ItemPageInfo
    {
        public string BackgroundImagePath;
        /// <summary>
        /// Starts empty rather than null, so items can be added to a new page directly.
        /// </summary>
        public List<ItemInfo> ItemList = new List<ItemInfo>();
        public string PageAniName; //页面切换动画
    }

    public class ItemTextPropertys
    {
        public float Transparency; //透明度
        public Brush TextBackgroundBrush; //背景色画笔
        public Brush BorderBackgroundBrush; //背景色画笔
        public string Text; //文本
        /// <summary>
        /// Unlike the lists in ItemInfo and ItemPageInfo, this field has no initializer and stays
        /// null until assigned.
        /// </summary>
        public List<Block> Blocks; //转换好之后的文本
    }

    public class itemAnimationParas
    {
        public string Name;
        public string Direction;
        public System.TimeSpan Duration;
        public string ClickType;
        public string AniType;
        /// <summary>
        /// This default of 10000 differs from the 100000 default on ItemInfo.OrderIndex.
        /// </summary>
        public int OrderIndex = 10000;
    }

    public class ItemLinePropertys
    {
        public string LineName { get; set; }
        public float Point1_X { get; set; }
        public float Point1_Y { get; set; }
        public float Point2_X { get; set; }
        public float Point2_Y { get; set; }

        public Brush LineStroke { get; set; }
        public float LineOpacity { get; set; } //不透明度
        public float LineStrokeThickness { get; set; } //粗细
        public object LineStrokeDashArray { get; set; }
    }

    public class ItemMediaPro //音视频文件属性
    {
        public string FileName;
        public int PageCount;
        public bool IsLoop;
    }
}
