using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model.Shape;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.Core
{
   /// <summary>
   /// Snapshot of one undoable edit; Action tells which fields below are used.
   /// </summary>
   public class ChangeRepresentationObject
    {
        public ActionType Action;

        public double height;

        /// <summary>
        /// Set when the object is created, not when the change is applied.
        /// </summary>
        public DateTime NowTime = DateTime.Now;

        public Point Margin;

        public FrameworkElement OldContent;

        public FrameworkElement UiElement;

        public double Width;


        /// <summary>
        /// 旋转角度
        /// </summary>
        public double OriginAngle;
        /// <summary>
        /// 旋转中心点
        /// </summary>
        public Point OriginPoint;
        /// <summary>
        /// Paired with OriginAngle, so a rotation can be undone or redone around OriginPoint.
        /// </summary>
        public double FinalAngle;

        /// <summary>
        /// 组实体
        /// </summary>
        public FrameworkElement GroupItem;

        /// <summary>
        /// 原始他成员组合parentid
        /// </summary>
        public string OldParentId;

        /// <summary>
        /// 子成员组
        /// </summary>
        public List<FrameworkElement> OldChildItems;

        /// <summary>
        /// 子成员组
        /// </summary>
        public List<FrameworkElement> ChildItems;

        /// <summary>
        /// 组元素父类Canvas
        /// </summary>
        public DesignerCanvas GroupItemParent;

        #region Class Setting, Apply StyleSheet
        /// <summary>
        /// Control Style name
        /// </summary>
        public string StyleName;

        /// <summary>
        /// Control Style Code
        /// </summary>
        public string StyleValue;
        #endregion

        #region 动画材料实体
        /// <summary>
        /// 动画实体xml，时间格式
        /// </summary>
        public XElement AniSerializeXml;

        /// <summary>
        /// 规定生成的XElement位置，如果生成动画在XElement子元素中最后一位，则AniSerializeIndex=null
        /// </summary>
        public List<int> AniSerializeIndex;

        /// <summary>
        /// 动画实体
        /// </summary>
        public AnimationBase OldAnimationBase;

        /// <summary>
        /// 修改后动画实体
        /// </summary>
        public AnimationBase NewAnimationBase;

        /// <summary>
        /// 动画实体是否未空，如果生成动画之前没有动画设置
        /// </summary>
        public bool IsAnimationEmpty;

        /// <summary>
        /// 动画index
        /// </summary>
        public int AnimationIndex;
        #endregion

        #region 实体颜色材料
        /// <summary>
        /// 颜色集合
        /// </summary>
        public List<CommonShapeDataModel> ColorModel;

        /// <summary>
        /// 原始颜色集合
        /// </summary>
        public List<Brush> OldColorBrushes;

        /// <summary>
        /// 变化后颜色集合
        /// </summary>
        public List<Brush> NewColorBrushes;
        #endregion

        /// <summary>
        /// 旧图层顺序
        /// </summary>
        public int OldZIndex;

        /// <summary>
        /// 新图层顺序
        /// </summary>
        public int NewZIndex;
    }
}
