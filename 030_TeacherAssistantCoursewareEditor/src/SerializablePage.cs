using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Common;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.SaveAndLoad
{
    /// <summary>
    /// 页面序列化：写出 CoursewareLoad 读取的 Page / DesignerItem 格式。
    /// </summary>
    public class SerializablePage
    {
        /// <summary>
        /// DesignerItem 上按名称写成属性、加载时按名称赋回的属性。
        /// </summary>
        public static string[] designerItemProperties = new string[]
        {
            "ID", "ParentID", "IsGroup", "ItemName", "AnimationShowStatus", "IsPlateControl", "PlateControlIndex", "IsFixScale"
        };

        /// <summary>
        /// 序列化一页。未加载的页面没有画布内容，取其保存的 XML。
        /// 只有写盘保存（三个标志都为 false）才把结果记为页面与元素的最后记录，供 CheckChangeStatus 比较。
        /// </summary>
        public static XElement SaveEachPage(CoursePage page, XElement xePage, Dictionary<CoursePage, XDocument> pageSerializeXml, bool isPresenter, bool isCopy, bool isTemp = false)
        {
            if (!page.IsLoaded && pageSerializeXml != null && pageSerializeXml.ContainsKey(page) && pageSerializeXml[page].Root != null)
            {
                return new XElement(pageSerializeXml[page].Root);
            }
            XElement pageElement = GetPagElement(page);
            if (xePage != null)
            {
                xePage.RemoveAll();
                xePage.Add(pageElement.Attributes());
                xePage.Add(pageElement.Elements());
            }
            else
            {
                xePage = pageElement;
            }
            bool isRecord = !isPresenter && !isCopy && !isTemp;
            foreach (DesignerItem item in page.DesingerCanvas.Children.OfType<DesignerItem>())
            {
                XElement itemElement = SaveDesignerItem(item);
                xePage.Add(itemElement);
                if (isRecord)
                {
                    item.LastRecordProperty = new XElement(itemElement);
                }
            }
            if (isRecord)
            {
                DesignerCanvas designer = page.DesingerCanvas;
                designer.LastPageProperty = GetPagElement(page);
                designer.LastRecordCount = designer.Children.Count;
                designer.LastRecordComment = page.PageComment;
                designer.LastRecordName = page.PageName;
                if (designer.Background is ImageBrush)
                {
                    designer.LastRecordBackground = page.BackgroundImagePath;
                }
                else if (designer.Background != null)
                {
                    designer.LastRecordBackground = designer.Background.ToString();
                }
            }
            return xePage;
        }

        public static XDocument SavePageSerialize(CoursePage page)
        {
            XElement pageXml = null;
            return SavePageSerialize(page, ref pageXml);
        }

        /// <summary>
        /// 序列化一页为文档；pageXml 得到一份副本（调用方会对它排序，不能动到文档本身）。
        /// </summary>
        public static XDocument SavePageSerialize(CoursePage page, ref XElement pageXml)
        {
            XElement xePage = SaveEachPage(page, new XElement("Page"), null, false, false, true);
            pageXml = new XElement(xePage);
            return new XDocument(new XDeclaration("1.0", "UTF-8", null), xePage);
        }

        /// <summary>
        /// 页面本身的属性（不含元素），与加载时记下的 LastPageProperty 同一形式。
        /// </summary>
        public static XElement GetPagElement(CoursePage page)
        {
            DesignerCanvas designer = page.DesingerCanvas;
            XElement xePage = new XElement("Page",
                new XAttribute("PlateStyleType", designer.PlateStyleType.ToString()),
                new XAttribute("PageStyleType", designer.PlateStyleType.ToString()),
                new XAttribute("PageComment", page.PageComment ?? string.Empty),
                new XAttribute("PageName", page.PageName ?? string.Empty),
                new XAttribute("IsChangedBackground", page.IsChangedBackground),
                new XAttribute("IsPageNameChanged", designer.IsPageNameChanged),
                new XAttribute("FillBrushType", designer.FillBrushType ?? string.Empty),
                new XAttribute("AnimationShowStatus", designer.AnimationShowStatus),
                new XAttribute("IsEnableMouseClick", designer.AniManager.IsEnableMouseClick),
                new XAttribute("IsEnablePageDelay", designer.AniManager.IsEnablePageDelay),
                new XAttribute("PageDelay", designer.AniManager.PageDelay));
            Brush background = designer.Background;
            if (designer.DisplayMode == DisplayMode.Presenting && designer.BackgroundFull != null)
            {
                background = designer.BackgroundFull;
            }
            if (background is ImageBrush || (background == null && !string.IsNullOrEmpty(page.BackgroundImagePath)))
            {
                xePage.SetAttributeValue("BackgroundImage", page.BackgroundImagePath);
                if (!string.IsNullOrEmpty(page.BackgroundImagePathBig))
                {
                    xePage.SetAttributeValue("BackgroundImageBig", page.BackgroundImagePathBig);
                }
            }
            else if (background is SolidColorBrush)
            {
                xePage.SetAttributeValue("BackgroundColor", (background as SolidColorBrush).Color.ToString());
            }
            if (designer.AniManager.PageAnimation != null)
            {
                xePage.Add(new XElement("NewPageAnimation", XElement.Parse(designer.AniManager.PageAnimation.SerializeToXml())));
            }
            return xePage;
        }

        /// <summary>
        /// 一个元素：排列属性、链接、控件内容（第一个子节点）、元素属性与动画。
        /// </summary>
        static XElement SaveDesignerItem(DesignerItem item)
        {
            XElement result = new XElement("DesignerItem");
            ToXElement(item.ItemArrangementModel, result);
            if (!string.IsNullOrEmpty(item.Link))
            {
                result.SetAttributeValue("Link", item.Link);
            }
            IElementControl control = item.Content as IElementControl;
            if (control != null)
            {
                result.Add(control.Save(result));
            }
            SaveDesignerItemProperty(item, result);
            return result;
        }

        /// <summary>
        /// 排列属性；宽高按加载时的 UInt32 写成整数。
        /// </summary>
        public static void ToXElement(ArrangementModel model, XElement result)
        {
            if (model == null)
            {
                model = new ArrangementModel();
            }
            result.SetAttributeValue("RotateAngle", model.RotateAngle);
            result.SetAttributeValue("LocationX", model.LocationX);
            result.SetAttributeValue("LocationY", model.LocationY);
            result.SetAttributeValue("Width", ToUInt(model.Width));
            result.SetAttributeValue("Height", ToUInt(model.Height));
            result.SetAttributeValue("ZIndex", model.ZIndex);
        }

        /// <summary>
        /// 加载时把这些保存类型换成了运行时类型（CoursewareLoad.GetBasicControl），保存时换回去。
        /// </summary>
        static readonly Dictionary<DesignerItemType, DesignerItemType> savedTypes = new Dictionary<DesignerItemType, DesignerItemType>
        {
            { DesignerItemType.SampleQuestion, DesignerItemType.TestQuestion },
            { DesignerItemType.ReferenceMaterial, DesignerItemType.ReferenceMaterials },
            { DesignerItemType.MathControl, DesignerItemType.MathFomulor },
            { DesignerItemType.NetVideo, DesignerItemType.NetMedia },
            { DesignerItemType.HaiCiTool, DesignerItemType.CefGlueBrowser },
            { DesignerItemType.AtomicStructure, DesignerItemType.AtomicStructureTool },
            { DesignerItemType.AtomicStructureExt, DesignerItemType.AtomicStructureTool },
            { DesignerItemType.CompleteTheSpace, DesignerItemType.ClozeTest },
            { DesignerItemType.TargetFillTest, DesignerItemType.ObjectiveFillTest },
            { DesignerItemType.DragFillTest, DesignerItemType.FillTest },
            { DesignerItemType.Sentence, DesignerItemType.MakeSentence }
        };

        public static void SaveDesignerItemProperty(DesignerItem item, XElement result)
        {
            DesignerItemType type = item.ChildTypeExtend;
            if (savedTypes.ContainsKey(type))
            {
                type = savedTypes[type];
            }
            result.SetAttributeValue("ChildTypeExtend", type.ToString());
            foreach (string name in designerItemProperties)
            {
                var property = typeof(DesignerItem).GetProperty(name);
                object value = property == null ? null : property.GetValue(item, null);
                if (value != null)
                {
                    result.SetAttributeValue(name, value);
                }
            }
            if (item.Parent is DesignerCanvas)
            {
                try
                {
                    result.Add(CommonClass.SerializeItemAnimation(item));
                }
                catch (Exception ex)
                {
                    CommonUtils.Logger.Log.Error("保存元素动画失败", ex);
                }
            }
        }

        static uint ToUInt(double value)
        {
            if (double.IsNaN(value) || value <= 0)
            {
                return 0;
            }
            return (uint)Math.Round(value);
        }
    }
}
