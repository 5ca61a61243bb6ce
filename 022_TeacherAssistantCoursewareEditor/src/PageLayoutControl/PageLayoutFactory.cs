/*
 * Builds and rebuilds the template slots of a courseware page on a DesignerCanvas, and keeps the
 * content saved for those slots in the canvas's PlateControlInfo in step with what the user edits.
 * CtreatePageStyleMethod first saves and removes the current template items through ClearPageStyle
 * and SavePlateControlInfo. It then reads the template list for the chosen style and theme, and
 * builds each slot either as an empty placeholder (CreatePlateItem) or as a loaded image or video
 * (LoadControlFile). ChangePlateInfoWithTheme moves existing items from one theme's template to
 * another and keeps the properties the user changed. The handlers wired to each item switch a text
 * slot between its prompt box and its editor, replace a file placeholder with a chosen resource,
 * and clear the saved content when an item is deleted. Every method that touches the page needs
 * Course and the canvas to be set first, through the two-argument constructor or
 * SetPageLayoutCanvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using TeacherAssistant.CoursewareEditor.Model.Themes;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls;
using TeacherAssistant.CoursewareEditor.Model.PlateControls;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PageLayoutControl
{
    /// <summary>
    /// 控件模板工厂
    /// </summary>
    public class PageLayoutFactory
    {
        /// <summary>
        /// Canvas whose children every layout method reads and rebuilds, and whose PlateControlInfo
        /// holds the saved slot content; set by the two-argument constructor or
        /// SetPageLayoutCanvas.
        /// </summary>
        private TeacherAssistant.CoursewareEditor.Core.DesignerCanvas _currentDesignerCavs;
        /// <summary>
        /// Courseware that supplies the theme template lists, the current theme id, and the file
        /// list that loaded resources are registered in.
        /// </summary>
        private Courseware Course;
        /// <summary>
        /// Plate type of the item that CreatePlateItem built most recently; LoadControlContent
        /// reads it instead of taking a parameter, so it must be set before that call.
        /// </summary>
        private PlateControlType plateControlType;
        private List<ChangeRepresentationObject> dataobject;
        private ChangeRepresentationObject itemObject;
        /// <summary>
        /// Template items taken off the canvas by the latest ClearPageStyle, lowest ZIndex first.
        /// </summary>
        private List<FrameworkElement> oldList;
        /// <summary>
        /// Items built by the latest CtreatePageStyleMethod. That method allocates the list, and
        /// CreatePlateItem and LoadControlFile add to it, so those two depend on it having run
        /// first.
        /// </summary>
        private List<FrameworkElement> newList;
        /// <summary>
        /// Leaves the canvas and courseware null; SetPageLayoutCanvas must be called before any
        /// method that reads them.
        /// </summary>
        public PageLayoutFactory()
        { }

        public PageLayoutFactory(Courseware course, DesignerCanvas canvas)
        {
            Course = course;
            _currentDesignerCavs = canvas;
        }

        /// <summary>
        /// 设置模板工厂当前活动的设计器画布和课件
        /// </summary>
        /// <param name="course">当前课件</param>
        /// <param name="canvas">当前设计器画布</param>
        public void SetPageLayoutCanvas(Courseware course, DesignerCanvas canvas)
        {
            // Replacing both references lets one factory serve whichever page is active; the
            // handlers below use the canvas current at the time they fire for selection and
            // full-screen notifications.
            Course = course;
            _currentDesignerCavs = canvas;
        }

        /// <summary>
        /// 清除当前模板
        /// </summary>
        private void ClearPageStyle()
        {
            // A fresh list on each call, so it holds only the items removed this time.
            oldList = new List<FrameworkElement>();
            // Every canvas child must be a DesignerItem, because Cast throws InvalidCastException
            // on any other child. Only template items are taken, lowest ZIndex first, which is the
            // order SavePlateControlInfo uses to match items to slots.
            List<DesignerItem> itemList = (from item in _currentDesignerCavs.Children.Cast<DesignerItem>()
                                           where item.IsPlateControl == true
                                           orderby item.ItemArrangementModel.ZIndex
                                           select item).ToList();
            // Saving runs before the items are removed and before the new style is stored on the
            // canvas. The items are therefore matched by the old layout's PlateStyleType, and
            // their text, image and video paths land in PlateControlInfo, where the next layout
            // reloads them.
            SavePlateControlInfo(itemList);
            //清楚当前ppt模板和文本模板内容  
            foreach (DesignerItem item in itemList)
            {
                oldList.Add(item);
                // Removed before OnDeleted: designerItem_Deleted clears saved content only while
                // the item still has a DesignerCanvas parent, so if OnDeleted leads to that
                // handler, the content just saved stays untouched.
                _currentDesignerCavs.Children.Remove(item);
                item.IsSelected = false;
                item.OnDeleted();
            }
            // Both the service and its CurrentSelection list are cleared so that no removed item
            // stays selected; UpdateZIndex then renumbers the children that remain.
            _currentDesignerCavs.SelectionService.ClearSelection();
            _currentDesignerCavs.SelectionService.CurrentSelection.Clear();
            _currentDesignerCavs.UpdateZIndex();
        }

        /// <summary>
        /// 保存模板控件的显示信息
        /// </summary>
        public void SavePlateControlInfo()
        {

            // Same query as ClearPageStyle, so a save from outside uses the same ZIndex order and
            // slot mapping but removes nothing.
            List<DesignerItem> itemList = (from item in _currentDesignerCavs.Children.Cast<DesignerItem>()
                                           where item.IsPlateControl == true
                                           orderby item.ItemArrangementModel.ZIndex
                                           select item).ToList();
            SavePlateControlInfo(itemList);
        }

        /// <summary>
        /// 创建模板子项
        /// </summary>
        /// <param name="pageStyleType">模板子项的类别</param>
        /// <param name="themePlateInfo">模板子项信息</param>
        private void CreatePlateItem(PlateStyleType pageStyleType, ThemePlateModel themePlateInfo)
        {
            DesignerItem item = new DesignerItem();
            item.ItemArrangementModel = new ArrangementModel();
            item.ItemAnimationNameModel = new AnimationNameModel();
            // Width and Height pass through ToString and uint.Parse, so they must print as
            // non-negative whole numbers such as 300; a value such as 300.5 or -1 makes the parse
            // throw.
            item.ItemArrangementModel.Width = uint.Parse(themePlateInfo.Width.ToString());
            item.ItemArrangementModel.Height = uint.Parse(themePlateInfo.Height.ToString());
            item.ItemArrangementModel.LocationX = themePlateInfo.Left;//当前控件移动的位置
            item.ItemArrangementModel.LocationY = themePlateInfo.Top;
            item.OriginalPoint = new Point(item.ItemArrangementModel.LocationX, item.ItemArrangementModel.LocationY);
            // Using the current child count as ZIndex puts each new slot above the ones already
            // added, so the items stack in template order. SavePlateControlInfo later depends on
            // that order to tell slots apart.
            item.ItemArrangementModel.ZIndex = _currentDesignerCavs.Children.Count;
            item.PlateControlIndex = themePlateInfo.PlateIndex;
            item.IsPlateControl = true;
            // Kept in a field because LoadControlContent, called further down for text slots,
            // reads it from there.
            plateControlType = themePlateInfo.PlateType;
            PlateControl plateControl;
            // The theme entry and the course decide which PlateControl comes back. Its DataContext
            // must be a PlateControlViewModel, because the next lines give that view model a
            // reference back to this item without a null check.
            plateControl = PlateControls.PlateControlFactory.CreatePlateControl(themePlateInfo, Course);

            var viewModel = plateControl.DataContext as PlateControlViewModel;
            viewModel.designerItem = item;
            item.Content = plateControl;

            item.CanCopy = true;
            // Image and video slots start as file placeholders. CreatePlateFile is detached before
            // it is attached, so wiring an item twice never adds the handler twice.
            if (plateControlType == PlateControlType.Image || plateControlType == PlateControlType.Media)
            {
                item.CreatePlateFile -= designerItem_CreatePlateFile;
                item.CreatePlateFile += designerItem_CreatePlateFile;

                switch (plateControlType)
                {
                    case PlateControlType.Image:
                        item.ChildTypeExtend = DesignerItemType.ImagePlateControl;
                        break;
                    case PlateControlType.Media:

                        // Video slots cannot be rotated.
                        item.AllowedRotate = false;
                        item.ChildTypeExtend = DesignerItemType.MoviePlateControl;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // A text slot holds a Grid whose first RichTextBox is the prompt shown while the
                // slot is empty and whose second is the editor; both indexes must exist for these
                // casts.
                RichTextBox textBlock = ((plateControl.Content as PlateTextControl).Content as Grid).Children[0] as RichTextBox;
                RichTextBox richTextBox = ((plateControl.Content as PlateTextControl).Content as Grid).Children[1] as RichTextBox;

                // These handlers switch between the prompt box and the editor when the item gains
                // or loses focus.
                item.PlateControlFocus -= designerItem_PlateControlFocus;
                item.PlateControlLostFocus -= designerItem_PlateControlLostFocus;
                item.PlateControlFocus += designerItem_PlateControlFocus;
                item.PlateControlLostFocus += designerItem_PlateControlLostFocus;
                item.ChildTypeExtend = DesignerItemType.TextPlateControl;
                // Restores text of the same type saved from the previous layout into the editor,
                // together with the record of which font settings the user had changed, so the
                // theme font is reapplied only where the user did not override it.
                switch (plateControlType)
                {
                    case PlateControlType.Title:
                        LoadControlContent(richTextBox, textBlock, _currentDesignerCavs.PlateControlInfo.Title, _currentDesignerCavs.PlateControlInfo.TitleChangedRecord, themePlateInfo);
                        break;
                    case PlateControlType.SubTitle:
                        LoadControlContent(richTextBox, textBlock, _currentDesignerCavs.PlateControlInfo.SubTitle, _currentDesignerCavs.PlateControlInfo.SubTitleChangedRecord, themePlateInfo);
                        break;
                    case PlateControlType.Content:
                        LoadControlContent(richTextBox, textBlock, _currentDesignerCavs.PlateControlInfo.Content, _currentDesignerCavs.PlateControlInfo.ContentChangedRecord, themePlateInfo);
                        break;
                    default:
                        break;
                }
            }

            // The item is tracked in newList and placed on the canvas before it is named.
            newList.Add(item);
            _currentDesignerCavs.Children.Add(item);
            // ItemName is derived from ChildTypeExtend, which is why every branch above sets the
            // type first.
            item.ItemName = _currentDesignerCavs.GetAnimationName(item.ChildTypeExtend);
            // Detaching first means the Deleted handler is attached only once per item, however
            // often this runs.
            item.Deleted -= designerItem_Deleted;
            item.Deleted += designerItem_Deleted;
            if (plateControl != null)
            {
                plateControl.ParentDesignerItem = item;
                plateControl.ParentDesignerCanvas = _currentDesignerCavs;
            }
        }

        /// <summary>
        /// 删除模板元素触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void designerItem_Deleted(object sender, EventArgs e)
        {
            // Acts only while the item is still inside a DesignerCanvas; an item already detached
            // from its canvas leaves PlateControlInfo as it is.
            DesignerItem item = sender as DesignerItem;
            var designerCanvas = VisualTreeHelper.GetParent(item) as DesignerCanvas;
            if (designerCanvas != null)
            {
                switch (item.ChildTypeExtend)
                {
                    // Clearing the saved text makes the next layout built on this page start that
                    // slot empty.
                    case DesignerItemType.TextPlateControl:
                        PlateControl plateControl = item.Content as PlateControl;
                        if (plateControl != null)
                        {
                            PlateControlViewModel plateViewModel = plateControl.DataContext as PlateControlViewModel;

                            switch (plateViewModel.ControlExtendType)
                            {
                                case PlateControlType.Title:
                                    // Title is the only text type whose TitleText is cleared as
                                    // well.
                                    designerCanvas.PlateControlInfo.TitleText = "";
                                    designerCanvas.PlateControlInfo.Title = null;
                                    break;
                                case PlateControlType.SubTitle:
                                    designerCanvas.PlateControlInfo.SubTitle = null;
                                    break;
                                case PlateControlType.Content:
                                    designerCanvas.PlateControlInfo.Content = null;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case DesignerItemType.ImagePlateControl:
                        // The image slot to clear is found from the item's position among the
                        // image template items currently selected.
                        var ChoosedImagecontrols = from t in designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>()
                                                   where t.ChildTypeExtend == DesignerItemType.ImagePlateControl
                                                   select t;
                        int imageIndex = 0;
                        //获取当前选中元素的索引
                        foreach (var control in ChoosedImagecontrols)
                        {
                            if (item == control)
                            {
                                break;
                            }
                            imageIndex++;
                        }

                        switch (imageIndex)
                        {
                            case 0:
                                designerCanvas.PlateControlInfo.FirstImage = "";
                                break;
                            case 1:
                                designerCanvas.PlateControlInfo.SecondImage = "";
                                break;
                            case 2:
                                designerCanvas.PlateControlInfo.ThirdImage = "";
                                break;
                            default:
                                break;
                        }

                        // Only an item that holds a loaded image goes back to being a placeholder;
                        // an unfilled placeholder needs nothing more.
                        if (item.Content is ImageDisplayer)
                        {
                            SetUndoRedoInfo(designerCanvas, item, PlateControlType.Image);
                        }
                        break;
                    case DesignerItemType.MoviePlateControl:
                        // A page keeps one saved video path, so FirstMovie is the slot cleared.
                        designerCanvas.PlateControlInfo.FirstMovie = "";
                        if (item.Content is VideoDisplayer)
                        {
                            SetUndoRedoInfo(designerCanvas, item, PlateControlType.Media);
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Calls PushControlChange while the item still holds its loaded file, then turns the item
        /// back into a file placeholder of the given type. The placeholder shows the prompt text
        /// listed for that type in controlTextList. CreatePlateFile is attached once again so that
        /// a click on the placeholder can load a file, and the canvas's pending designerItemType is
        /// reset to None.
        /// </summary>
        private void SetUndoRedoInfo(DesignerCanvas designerCanvas, DesignerItem designerItem, PlateControlType plateControlType)
        {
            designerCanvas.PushControlChange(designerItem);
            designerItem.HavePlateControl = false;
            var plateControl = PlateControlFactory.CreatePlateControl(designerItem, plateControlType);
            var plateFileControl = PlateControlFactory.CreatePlateFileControl(plateControlType.ToString(), PlateControlFactory.plateControlText.controlTextList[plateControlType]);
            plateControl.Content = plateFileControl;
            designerItem.Content = plateControl;
            designerItem.CreatePlateFile -= designerItem_CreatePlateFile;
            designerItem.CreatePlateFile += designerItem_CreatePlateFile;
            designerCanvas.designerItemType = DesignerItemType.None;
        }

        /// <summary>
        /// 保存模板控件显示信息
        /// </summary>
        /// <param name="itemList">模板子项列表</param>
        private void SavePlateControlInfo(List<DesignerItem> itemList)
        {
            // An empty list saves nothing and leaves PlateControlInfo as it was.
            if (itemList.Count != 0)
            {
                // PlateStyleType values count from 1 in TemplateTypeList, so style 1 maps to entry
                // 0. A style below 1 gives a negative index, which clears the selection and
                // CurrentItemList and saves nothing.
                int i = (int)_currentDesignerCavs.PlateStyleType - 1;
                //按照模板样式来查找当前主题下的模板样式信息
                if (i < 0 || i > ThemePlateDefaultValue.TemplateTypeList.Count)
                {
                    _currentDesignerCavs.SelectionService.ClearSelection();
                    _currentDesignerCavs.SelectionService.CurrentSelection.Clear();
                    _currentDesignerCavs.CurrentItemList = null;
                    return;
                }
                string pageStyleType = ThemePlateDefaultValue.TemplateTypeList[i];

                List<ThemePlateModel> templateList;
                // The course's own templates for its current theme are used first; a theme with no
                // entry falls back to the default templates for the same page style.
                if (Course.CoursewareStaticList.ThemeTemplateValue.Keys.Contains(Course.ThemeId))
                {
                    templateList = Course.CoursewareStaticList.ThemeTemplateValue[Course.ThemeId][pageStyleType];

                }
                else
                {
                    templateList = ThemePlateDefaultValue.DefaultTemplateValue[pageStyleType];
                }
                // Items are matched to slots by their position in ZIndex order. JudgeSave(list, n,
                // k, t) saves the n-th item with info index k and template entry t, and skips it
                // when there are fewer than n items. The entry t is used only for text items, and
                // k only chooses the image slot.
                switch (_currentDesignerCavs.PlateStyleType)
                {
                    case PlateStyleType.TitleContent:
                        if (templateList.Count > 1)
                        {
                            JudgeSave(itemList, 1, 0, templateList[0]);
                            JudgeSave(itemList, 2, 0, templateList[1]);
                        }
                        break;
                    case PlateStyleType.SubTitle:
                        if (templateList.Count > 1)
                        {
                            JudgeSave(itemList, 1, 0, templateList[0]);
                            JudgeSave(itemList, 2, 0, templateList[1]);
                        }
                        break;
                    case PlateStyleType.TitleWithImage:
                        if (templateList.Count > 1)
                        {
                            JudgeSave(itemList, 1, 0, templateList[0]);
                            JudgeSave(itemList, 2, 0, templateList[1]);
                            // Example: three items ordered title, content, image save the title
                            // against templateList[0], the content against templateList[1], and
                            // the image path as FirstImage.
                            JudgeSave(itemList, 3, 1);
                        }
                        break;
                    case PlateStyleType.TitleWithVideo:
                        if (templateList.Count > 1)
                        {
                            JudgeSave(itemList, 1, 0, templateList[0]);
                            JudgeSave(itemList, 2, 0, templateList[1]);
                            JudgeSave(itemList, 3, 1);
                        }
                        break;
                    case PlateStyleType.ThreeImage:
                        if (templateList.Count > 0)
                        {
                            JudgeSave(itemList, 1, 0, templateList[0]);
                            JudgeSave(itemList, 2, 1);
                            JudgeSave(itemList, 3, 2);
                        }
                        break;
                    case PlateStyleType.ContentWithMedia:
                        // No template entries are passed here, so SetTextChange resets all change
                        // flags to false for any text item in these positions.
                        JudgeSave(itemList, 1, 1);
                        JudgeSave(itemList, 2, 2);
                        JudgeSave(itemList, 3, 3);
                        break;
                    case PlateStyleType.TitleWithVideoAndContent:
                        if (templateList.Count > 1)
                        {
                            // The first item is saved with info index 1, so a video there goes to
                            // FirstMovie and an image to FirstImage; the second item is saved as
                            // text against templateList[1].
                            JudgeSave(itemList, 1, 1);
                            JudgeSave(itemList, 2, 0, templateList[1]);
                        }
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// 保存控件信息的判断
        /// </summary>
        /// <param name="itemList">模板控件集合</param>
        /// <param name="count">模板控件的个数</param>
        /// <param name="index">模板控件的索引</param>
        /// <param name="themePlateModel">模板控件信息</param>
        private void JudgeSave(List<DesignerItem> itemList, int count, int index, ThemePlateModel themePlateModel = null)
        {
            // count is one-based: count 3 reads itemList[2] and needs at least three items.
            if (itemList.Count >= count)
            {
                SaveInfoMethod(itemList[count - 1], index, themePlateModel);
            }
        }

        /// <summary>
        /// 保存模板控件显示信息方法
        /// </summary>
        /// <param name="item">控件模板</param>
        /// <param name="infoIndex">控件模板信息的索引</param>
        /// <param name="themePlateModel">控件模板信息</param>
        private void SaveInfoMethod(DesignerItem item, int infoIndex, ThemePlateModel themePlateModel = null)
        {
            // Image and video items save a path only once they hold a loaded displayer; a
            // placeholder that still holds its PlateControl saves nothing.
            switch (item.ChildTypeExtend)
            {
                case DesignerItemType.ImagePlateControl:
                    if (item.Content is ImageDisplayer)
                    {
                        var imageControl = item.Content as ImageDisplayer;
                        // Info index 1, 2 and 3 map to the first, second and third image slot; any
                        // other value saves nothing.
                        string imageSourcePath = (imageControl.DataContext as IFileModel).SourcePath;
                        switch (infoIndex)
                        {
                            case 1:
                                _currentDesignerCavs.PlateControlInfo.FirstImage = imageSourcePath;
                                break;
                            case 2:
                                _currentDesignerCavs.PlateControlInfo.SecondImage = imageSourcePath;
                                break;
                            case 3:
                                _currentDesignerCavs.PlateControlInfo.ThirdImage = imageSourcePath;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case DesignerItemType.MoviePlateControl:
                    if (item.Content is VideoDisplayer)
                    {
                        var movieControl = item.Content as VideoDisplayer;
                        _currentDesignerCavs.PlateControlInfo.FirstMovie = (movieControl.DataContext as IFileModel).SourcePath;
                    }
                    break;
                default:
                    // Every other item is treated as a text slot, so its content must be a
                    // PlateControl with a PlateControlViewModel.
                    PlateControl plateControl = item.Content as PlateControl;
                    PlateControlViewModel plateViewModel = plateControl.DataContext as PlateControlViewModel;
                    switch (plateViewModel.ControlExtendType)
                    {
                        case PlateControlType.Title:
                            // The editor (the second grid child) is serialized with XamlWriter and
                            // stored as the text of a Content element; LoadControlContent reads it
                            // back through Content.Value.
                            RichTextBox titleRichTextBox = ((plateControl.Content as PlateTextControl).Content as Grid).Children[1] as RichTextBox;
                            _currentDesignerCavs.PlateControlInfo.Title = new XElement("Content", XamlWriter.Save(titleRichTextBox.Document));

                            // The change record is updated at the same time, so a later reload
                            // knows which theme font settings it may apply again.
                            SetTextChange(_currentDesignerCavs.PlateControlInfo.TitleChangedRecord, plateViewModel, titleRichTextBox, themePlateModel);

                            break;
                        case PlateControlType.SubTitle:
                            RichTextBox subTitleRichTextBox = ((plateControl.Content as PlateTextControl).Content as Grid).Children[1] as RichTextBox;
                            _currentDesignerCavs.PlateControlInfo.SubTitle = new XElement("Content", XamlWriter.Save(subTitleRichTextBox.Document));

                            SetTextChange(_currentDesignerCavs.PlateControlInfo.SubTitleChangedRecord, plateViewModel, subTitleRichTextBox, themePlateModel);
                            break;
                        case PlateControlType.Content:
                            RichTextBox contentRichTextBox = ((plateControl.Content as PlateTextControl).Content as Grid).Children[1] as RichTextBox;
                            _currentDesignerCavs.PlateControlInfo.Content = new XElement("Content", XamlWriter.Save(contentRichTextBox.Document));

                            SetTextChange(_currentDesignerCavs.PlateControlInfo.ContentChangedRecord, plateViewModel, contentRichTextBox, themePlateModel);
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets each of the three change flags when the view model's value differs from the theme
        /// entry, or when RichTextBoxUtils.IsChangeProperty reports a difference in the editor's
        /// text; values are compared as strings. If the view model, the box or the theme entry is
        /// null, all three flags become false, so a later LoadControlContent reapplies every theme
        /// font setting.
        /// </summary>
        private void SetTextChange(RecordTextChange recordTextChange, PlateControlViewModel plateControlViewModel, RichTextBox richTextBox, ThemePlateModel themePlateModel)
        {
            if (plateControlViewModel != null && richTextBox != null && themePlateModel != null)
            {
                // Example: theme size 24, view model size 24 and IsChangeProperty returning false
                // leave IsFontSizeChanged false; a view model size of 28 sets it true.
                if (themePlateModel.TextFont.FontSize.ToString() != plateControlViewModel.PlateControlModel.TextFontModel.FontSize.ToString()
                    || RichTextBoxUtils.IsChangeProperty(richTextBox, "FontSize", themePlateModel.TextFont.FontSize.ToString()))
                {
                    recordTextChange.IsFontSizeChanged = true;
                }
                else
                {
                    recordTextChange.IsFontSizeChanged = false;
                }
                if (themePlateModel.TextFont.FontFamily.ToString() != plateControlViewModel.PlateControlModel.TextFontModel.FontFamily.ToString()
                    || RichTextBoxUtils.IsChangeProperty(richTextBox, "FontFamily", themePlateModel.TextFont.FontFamily.ToString()))
                {
                    recordTextChange.IsFontFamilyChanged = true;
                }
                else
                {
                    recordTextChange.IsFontFamilyChanged = false;
                }
                if (themePlateModel.TextFont.FontForeground.ToString() != plateControlViewModel.PlateControlModel.TextFontModel.FontForeground.ToString()
                    ||RichTextBoxUtils.IsChangeProperty(richTextBox, "Foreground", themePlateModel.TextFont.FontForeground.ToString()))
                {
                    recordTextChange.IsForegroundChanged = true;
                }
                else
                {
                    recordTextChange.IsForegroundChanged = false;
                }
            }
            else
            {
                recordTextChange.IsFontSizeChanged = false;
                recordTextChange.IsFontFamilyChanged = false;
                recordTextChange.IsForegroundChanged = false;
            }
        }

        /// <summary>
        /// 加载控件内容
        /// </summary>
        /// <param name="richTextBox">富文本编辑器</param>
        /// <param name="textBlock">文本块</param>
        /// <param name="Content">控件内容</param>
        /// <param name="recordTextChange">记录文本更改状态</param>
        /// <param name="themePlateInfo">主题模板信息</param>
        private void LoadControlContent(RichTextBox richTextBox, RichTextBox textBlock, XElement Content, RecordTextChange recordTextChange, ThemePlateModel themePlateInfo)
        {
            // text stays null when nothing was saved, and the slot then keeps showing its prompt.
            TextRange text = null;
            RichTextBox tempRichTextBox;
            if (Content != null)
            {
                // Parsing into a throwaway box gives the plain text used to decide whether the
                // saved content holds more than an empty paragraph.
                tempRichTextBox = new RichTextBox();
                tempRichTextBox.Document = LoadFlowDocument(Content.Value);
                text = new TextRange(tempRichTextBox.Document.ContentStart, tempRichTextBox.Document.ContentEnd);
            }
            // isNull is set true when the saved text counts as real content, and only then is that
            // content loaded.
            bool isNull = false;
            switch (plateControlType)
            {
                case PlateControlType.Title:
                case PlateControlType.SubTitle:
                    // A title or subtitle counts as content when its text is non-empty after
                    // ReplaceFirstStr with "\r\n".
                    if (text != null && RichTextBoxUtils.ReplaceFirstStr(text.Text, "\r\n") != "")
                    {
                        isNull = true;
                    }
                    break;
                case PlateControlType.Content:
                    // Content slots are bulleted, so a bullet left alone after ReplaceFirstStr
                    // with "\t\r\n" also counts as empty.
                    if (text != null && RichTextBoxUtils.ReplaceFirstStr(text.Text, "\t\r\n") != "•" && RichTextBoxUtils.ReplaceFirstStr(text.Text, "\r\n") != "")
                    {
                        isNull = true;
                    }
                    break;
                default:
                    break;
            }

            if (isNull)
            {
                // The XAML is parsed a second time because a FlowDocument can belong to only one
                // RichTextBox, and the throwaway box still owns the first one.
                richTextBox.Document = LoadFlowDocument(Content.Value);
                richTextBox.Visibility = System.Windows.Visibility.Visible;
                textBlock.Visibility = System.Windows.Visibility.Hidden;
                TextRange ttext = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);

                // Theme font settings are applied to all of the text only where the saved record
                // says the user had not changed them, so the user's own choices survive a new
                // layout.
                if (!recordTextChange.IsFontSizeChanged)
                {
                    ttext.ApplyPropertyValue(TextBlock.FontSizeProperty, themePlateInfo.TextFont.FontSize.ToString());
                }
                if (!recordTextChange.IsFontFamilyChanged)
                {
                    ttext.ApplyPropertyValue(TextBlock.FontFamilyProperty, themePlateInfo.TextFont.FontFamily);
                }
                if (!recordTextChange.IsForegroundChanged)
                {
                    ttext.ApplyPropertyValue(TextBlock.ForegroundProperty, themePlateInfo.TextFont.FontForeground);
                }
            }
        }

        /// <summary>
        /// 从XAML文本加载流文档，仅允许文档内容所用的元素类型
        /// </summary>
        /// <param name="xaml">流文档XAML文本</param>
        /// <returns>流文档</returns>
        private static FlowDocument LoadFlowDocument(string xaml)
        {
            // A first pass walks every node with XamlXmlReader before any object is built. An
            // object whose type IsDocumentElementType refuses, which includes a type the WPF
            // schema cannot resolve, raises XamlParseException, and so does any x:FactoryMethod
            // member. Only text that passes the whole walk reaches XamlReader.Load.
            using (System.Xaml.XamlXmlReader reader = new System.Xaml.XamlXmlReader(new StringReader(xaml), XamlReader.GetWpfSchemaContext()))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xaml.XamlNodeType.StartObject && !IsDocumentElementType(reader.Type.UnderlyingType))
                    {
                        throw new XamlParseException("不支持的文档元素类型: " + reader.Type.Name);
                    }
                    if (reader.NodeType == System.Xaml.XamlNodeType.StartMember && reader.Member == System.Xaml.XamlLanguage.FactoryMethod)
                    {
                        throw new XamlParseException("不支持的文档成员: " + reader.Member.Name);
                    }
                }
            }
            // The root element must be a FlowDocument; any other root makes the cast throw
            // InvalidCastException.
            return (FlowDocument)XamlReader.Load(XmlReader.Create(new StringReader(xaml)));
        }

        /// <summary>
        /// Accepts flow-content elements, freezables such as brushes, markup extensions, Image,
        /// primitive values and strings. A null type, which the reader reports for a type unknown
        /// to the schema, is refused.
        /// </summary>
        private static bool IsDocumentElementType(Type type)
        {
            return type != null
                && (typeof(FrameworkContentElement).IsAssignableFrom(type)
                    || typeof(Freezable).IsAssignableFrom(type)
                    || typeof(MarkupExtension).IsAssignableFrom(type)
                    || typeof(Image).IsAssignableFrom(type)
                    || type.IsPrimitive
                    || type == typeof(string));
        }

        /// <summary>
        /// 加载控件文件资源
        /// </summary>
        /// <param name="themePlateInfo">主题模板信息</param>
        /// <param name="fileSource">文件资源路径</param>
        private void LoadControlFile(ThemePlateModel themePlateInfo, string fileSource)
        {
            // Builds an item at the theme position and size and fills it at once with an image or
            // video displayer for a path saved from the previous layout, instead of showing a
            // placeholder.
            DesignerItem item = new DesignerItem();
            item.ItemArrangementModel = new ArrangementModel();
            item.ItemArrangementModel.Width = uint.Parse(themePlateInfo.Width.ToString());
            item.ItemArrangementModel.Height = uint.Parse(themePlateInfo.Height.ToString());
            item.ItemArrangementModel.LocationX = themePlateInfo.Left;
            item.ItemArrangementModel.LocationY = themePlateInfo.Top;
            item.IsPlateControl = true;
            item.PlateControlIndex = themePlateInfo.PlateIndex;
            /*****创建图片或视频页面控件**********/
            DesignerItemType itemTypeExtend = DesignerItemType.None;
            // SelectDisplayer chooses the displayer from the file and returns the item type
            // through itemTypeExtend.
            UserControl displayer = FileControlFactory.SelectDisplayer(Course, fileSource, ref itemTypeExtend,null,false);
            displayer.Width = item.Width;
            displayer.Height = item.Height;
            item.Content = displayer;
            // SetFileProerty gives the displayer a FileModel built on the item's ArrangementModel
            // and selects the item; CtreatePageStyleMethod clears that selection once every slot
            // is built.
            SetFileProerty(item);
            FileControlFactory.SetFileParent(displayer, item, itemTypeExtend);
            KeyValuePair<string, UserControl> fileKeyValue = new KeyValuePair<string, UserControl>(fileSource, displayer);
            // The file list is keyed by the path and displayer pair, with the text after the last
            // backslash as the value. For example, C:\res\a.png gives a.png, and a path with no
            // backslash is used whole.
            Course.CoursewareStaticList.FileList.Add(fileKeyValue, fileSource.Split('\\')[fileSource.Split('\\').Length - 1]);
            /*****创建图片或视频页面控件**********/
            newList.Add(item);
            _currentDesignerCavs.Children.Add(item);
            (displayer.DataContext as IFileModel).SourcePath = fileSource;
            // The item type follows the plate type of the theme entry; any other plate type leaves
            // ChildTypeExtend unchanged.
            if (themePlateInfo.PlateType == PlateControlType.Image)
            {
                item.ChildTypeExtend = DesignerItemType.ImagePlateControl;
            }
            if (themePlateInfo.PlateType == PlateControlType.Media)
            {
                item.ChildTypeExtend = DesignerItemType.MoviePlateControl;
            }
            item.Deleted -= designerItem_Deleted;
            item.Deleted += designerItem_Deleted;
        }

        /// <summary>
        /// 设置文件属性绑定
        /// </summary>
        /// <param name="designerItem">设计器组件</param>
        private void SetFileProerty(DesignerItem designerItem)
        {
            // Only content that is a Control receives the model as its DataContext; the item is
            // added to the selection in either case.
            FileModel _fileModel = new FileModel();
            _fileModel.ArrangeVM = designerItem.ItemArrangementModel;
            Control fileIcon = designerItem.Content as Control;
            if (fileIcon != null)
            {
                fileIcon.DataContext = _fileModel;
            }
            _currentDesignerCavs.SelectionService.AddToSelection(designerItem, true);
        }

        /// <summary>
        /// 设置模板控件获得焦点时事件
        /// </summary>
        public void designerItem_PlateControlFocus(object sender, EventArgs e)
        {
            // Returns unless the item holds a PlateControl, a PlateTextControl and a Grid nested
            // in that order, so image and video items are ignored.
            if (!(sender is DesignerItem) || !((sender as DesignerItem).Content is PlateControl) || !(((sender as DesignerItem).Content as PlateControl).Content is PlateTextControl) || !((((sender as DesignerItem).Content as PlateControl).Content as PlateTextControl).Content is Grid))
            {
                return;
            }
            Grid grid = (((sender as DesignerItem).Content as PlateControl).Content as PlateTextControl).Content as Grid;
            // Both grid children must be RichTextBoxes: index 0 is the prompt and index 1 is the
            // editor.
            if (grid.Children.Count >= 2 && grid.Children[1] is RichTextBox && grid.Children[0] is RichTextBox)
            {
                RichTextBox richTextBox = grid.Children[1] as RichTextBox;
                RichTextBox textBlock = grid.Children[0] as RichTextBox;
                // The switch happens only while the pointer is over one of the boxes, so focus
                // that arrives without a click on the text keeps the prompt showing.
                if (textBlock.IsMouseOver || richTextBox.IsMouseOver)
                {
                    textBlock.Visibility = System.Windows.Visibility.Hidden;
                    richTextBox.Visibility = System.Windows.Visibility.Visible;
                    richTextBox.Focus();
                }
            }
        }


        /// <summary>
        /// 设置模板控件失去焦点时事件
        /// </summary>
        public void designerItem_PlateControlLostFocus(object sender, EventArgs e)
        {
            // The handler is attached only in CreatePlateItem's text branch, so the sender is
            // expected to have the PlateControl, PlateTextControl and Grid layout checked in the
            // focus handler.
            Grid grid = (((sender as DesignerItem).Content as PlateControl).Content as PlateTextControl).Content as Grid;

            RichTextBox richTextBox = grid.Children[1] as RichTextBox;
            RichTextBox textBlock = grid.Children[0] as RichTextBox;
            TextRange ttext = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            PlateControlViewModel plateControlViewModel = ((sender as DesignerItem).Content as PlateControl).DataContext as PlateControlViewModel;
            // Same emptiness rule as LoadControlContent: text keeps the editor visible, while an
            // empty or bullet-only editor brings the prompt back.
            switch (plateControlViewModel.ControlExtendType)
            {
                case PlateControlType.Title:
                case PlateControlType.SubTitle:
                    if (ttext != null && RichTextBoxUtils.ReplaceFirstStr(ttext.Text, "\r\n") != "")
                    {
                        textBlock.Visibility = System.Windows.Visibility.Hidden;
                        richTextBox.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        textBlock.Visibility = System.Windows.Visibility.Visible;
                        richTextBox.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;
                case PlateControlType.Content:
                    if (ttext != null && RichTextBoxUtils.ReplaceFirstStr(ttext.Text, "\t\r\n") != "•" && RichTextBoxUtils.ReplaceFirstStr(ttext.Text, "\r\n") != "")
                    {
                        textBlock.Visibility = System.Windows.Visibility.Hidden;
                        richTextBox.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        textBlock.Visibility = System.Windows.Visibility.Visible;
                        richTextBox.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 创建文件资源事件
        /// </summary>
        public void designerItem_CreatePlateFile(object sender, EventArgs e)
        {
            // Only a placeholder reacts: a slot that already holds a loaded displayer has no
            // PlateControl content and is skipped.
            DesignerItem designerItem = sender as DesignerItem;
            if (designerItem != null && designerItem.Content is PlateControl)
            {
                PlateControl plateControl = (sender as DesignerItem).Content as PlateControl;
                if (plateControl != null)
                {
                    PlateFileControl fileControl = plateControl.Content as PlateFileControl;
                    if (fileControl != null)
                    {
                        Grid contentGrid = fileControl.Content as Grid;
                        TextBlock textBlock = contentGrid.Children[0] as TextBlock;
                        Image fileAddBtn = contentGrid.Children[1] as Image;
                        // A resource is created only when the click lands on the prompt text or
                        // the add image, not anywhere else on the item.
                        if (textBlock.IsMouseOver || fileAddBtn.IsMouseOver)
                        {
                            // The outgoing PlateControl is kept so that ResetWrapper receives both
                            // the old content and the item.
                            UserControl wrapper = designerItem.Content as UserControl;
                            PlateControlType plateControlType = ((designerItem.Content as PlateControl).DataContext as PlateControlViewModel).ControlExtendType;
                            DesignerCanvas _canvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
                            DesignerItemType typeExtend = DesignerItemType.None;
                            string sourcePath = string.Empty;
                            string extendType = string.Empty;
                            /***************创建文件资源控件**********************/
                            UIElement resourceControl = FileControlFactory.GetFileControl(Course, ref typeExtend, ref sourcePath, ref extendType, RootPathConfig.GetResourcePath(), plateControlType.ToString(), true, "");
                            if (resourceControl is VideoDisplayer)
                            {
                                VideoDisplayer player = resourceControl as VideoDisplayer;
                                // Full-screen events from the player go to the player_ handlers,
                                // which pass them on to the canvas.
                                player.OnVideoFullScreen -= player_OnVideoFullScreen;
                                player.OnVideoFullScreen += player_OnVideoFullScreen;
                                player.OnExitVideoFullScreen += player_OnExitVideoFullScreen;
                                player.OnResetFileForVideoFullScreen += player_OnResetFileForVideoFullScreen;
                            }
                            /***************创建文件资源控件**********************/
                            if (resourceControl != null)
                            {
                                // The canvas's pending item type is set from what GetFileControl
                                // reported before the content is replaced.
                                _canvas.designerItemType = typeExtend;
                                (resourceControl as UserControl).Width = designerItem.Width;
                                (resourceControl as UserControl).Height = designerItem.Height;
                                designerItem.Content = resourceControl;
                                if (designerItem.ChildTypeExtend == DesignerItemType.Movie)
                                {
                                    designerItem.AllowedRotate = false;
                                }
                                // The item is deselected while its content and DataContext change,
                                // and selected again once the new FileModel carrying the chosen
                                // path is in place.
                                _currentDesignerCavs.SelectionService.RemoveFromSelection(designerItem);
                                FileModel _fileModel = new FileModel();
                                _fileModel.ArrangeVM = designerItem.ItemArrangementModel;
                                _fileModel.SourcePath = sourcePath;
                                Control fileIcon = designerItem.Content as Control;
                                if (fileIcon != null)
                                {
                                    fileIcon.DataContext = _fileModel;
                                }

                                FileControlFactory.SetFileParent(resourceControl, designerItem, typeExtend);
                                _currentDesignerCavs.SelectionService.AddToSelection(designerItem, true);
                                _currentDesignerCavs.ResetWrapper(wrapper, designerItem);

                            }
                            // Deleted is attached again even when no resource was created;
                            // detaching first keeps it to one handler.
                            designerItem.Deleted -= designerItem_Deleted;
                            designerItem.Deleted += designerItem_Deleted;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These three handlers pass video full-screen events to whichever canvas is current when
        /// they fire, which may differ from the one the video was created on if SetPageLayoutCanvas
        /// has been called since.
        /// </summary>
        private void player_OnExitVideoFullScreen(UserControl obj)
        {
            _currentDesignerCavs.NotifyExitVideoFullScreen(obj);
        }

        private void player_OnVideoFullScreen(UserControl obj)
        {
            _currentDesignerCavs.NotifyVideoFullScreen(obj);
        }
        private void player_OnResetFileForVideoFullScreen(UserControl obj)
        {
            _currentDesignerCavs.NotifyResetFileForVideoFullScreen(obj);
        }

        /// <summary>
        /// 更改模板信息
        /// </summary>
        public void ChangePlateInfoWithTheme(string oldId, string newId)
        {
            // Nothing changes when the theme id stays the same.
            if (oldId == newId)
            {
                return;
            }
            // Same style-to-index rule as SavePlateControlInfo; a negative index returns without
            // changes.
            int i = (int)_currentDesignerCavs.PlateStyleType - 1;
            //按照模板样式来查找当前主题下的模板样式信息
            if (i < 0 || i > ThemePlateDefaultValue.TemplateTypeList.Count)
            {
                return;
            }
            List<DesignerItem> itemList = (from item in _currentDesignerCavs.Children.Cast<DesignerItem>()
                                           where item.IsPlateControl == true
                                           orderby item.ItemArrangementModel.ZIndex
                                           select item).ToList();

            string pageStyleType = ThemePlateDefaultValue.TemplateTypeList[i];

            List<ThemePlateModel> oldTemplateList;
            if (Course.CoursewareStaticList.ThemeTemplateValue.Keys.Contains(oldId))
            {
                oldTemplateList = Course.CoursewareStaticList.ThemeTemplateValue[oldId][pageStyleType];

            }
            else
            {
                oldTemplateList = ThemePlateDefaultValue.DefaultTemplateValue[pageStyleType];
            }
            List<ThemePlateModel> newTemplateList;
            if (Course.CoursewareStaticList.ThemeTemplateValue.Keys.Contains(newId))
            {
                newTemplateList = Course.CoursewareStaticList.ThemeTemplateValue[newId][pageStyleType];
            }
            else
            {
                newTemplateList = ThemePlateDefaultValue.DefaultTemplateValue[pageStyleType];
            }
            // Two ids that both lack course entries resolve to the same default list; that case is
            // caught here by reference and skipped.
            if (oldTemplateList == newTemplateList)
            {
                return;
            }
            int index = -1;
            int judgeIndex = -1;
            // index is the item's position in ZIndex order, and judgeIndex is the template entry
            // the item is matched with.
            foreach (DesignerItem item in itemList)
            {
                index++;
                ThemePlateModel itemInfo = GetItemInfo(item);
                // The item's PlateIndex is one-based. When it does not point into both lists, the
                // search starts at the item's own position and moves forward until the old list
                // has an entry of the same plate type.
                judgeIndex = itemInfo.PlateIndex - 1;
                if (judgeIndex < 0 || judgeIndex >= oldTemplateList.Count || judgeIndex >= newTemplateList.Count)
                {
                    judgeIndex = index;
                    // Example: a Content item at position 1, with both lists holding Title, Title,
                    // Content, moves from 1 to 2 and matches. A search that runs past either list
                    // leaves judgeIndex out of range, and the item stays as it is.
                    while (judgeIndex > -1 && judgeIndex < oldTemplateList.Count && judgeIndex < newTemplateList.Count && oldTemplateList[judgeIndex].PlateType != itemInfo.PlateType)
                    {
                        judgeIndex++;
                    }
                }
                if (judgeIndex > -1 && judgeIndex < oldTemplateList.Count && judgeIndex < newTemplateList.Count)
                {
                    // CompareInfo checks the snapshot against the old theme's entry. A new
                    // ThemePlateModel then takes a copy of the new theme's entry and, through
                    // CopyChanged, the values from itemInfo, so the work happens on a separate
                    // object rather than on the list entry.
                    itemInfo.CompareInfo(oldTemplateList[judgeIndex]);
                    ThemePlateModel newItemInfo = new ThemePlateModel();
                    newItemInfo.CopyAll(newTemplateList[judgeIndex]);
                    newItemInfo.CopyChanged(itemInfo);
                    SetItemInfo(item, newItemInfo, oldTemplateList[judgeIndex]);
                }
            }
        }

        /// <summary>
        /// 设置模板更改信息
        /// </summary>
        /// <param name="item">模板更改的资源源</param>
        /// <param name="itemInfo">模板更改的源信息</param>
        /// <param name="oldItemInfo">模板原始的资源信息</param>
        private void SetItemInfo(DesignerItem item, ThemePlateModel itemInfo, ThemePlateModel oldItemInfo)
        {
            // Text items take alignment, editor height, vertical alignment and fonts from the new
            // entry, each only while its change flag is false.
            if (item.ChildTypeExtend == DesignerItemType.TextPlateControl)
            {
                PlateControlViewModel plateControlViewModel = (item.Content as PlateControl).DataContext as PlateControlViewModel;
                PlateTextControl plateTextControl = (item.Content as PlateControl).Content as PlateTextControl;
                RichTextBox textRichTextBox = (plateTextControl.Content as Grid).Children[0] as RichTextBox;
                RichTextBox richTextBox = (plateTextControl.Content as Grid).Children[1] as RichTextBox;
                if (!itemInfo.IsHorAlignChanged)
                {
                    // Alignment is set on both boxes, applied through each box's Selection so it
                    // reaches the paragraphs that selection covers, and copied into the view
                    // model.
                    textRichTextBox.HorizontalAlignment = richTextBox.HorizontalAlignment = (HorizontalAlignment)itemInfo.HorAlign;
                    textRichTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, itemInfo.TextFont.FontAlign);
                    richTextBox.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, itemInfo.TextFont.FontAlign);
                    plateControlViewModel.PlateControlModel.TextFontModel.FontAlign = itemInfo.TextFont.FontAlign;
                }
                if (!itemInfo.IsSizeChanged)
                {
                    // The editor is kept GlobalConfig.ITMEPADDING shorter than the item, for both
                    // Height and MinHeight.
                    richTextBox.Height = richTextBox.MinHeight = itemInfo.Height - GlobalConfig.ITMEPADDING;
                }
                if (!itemInfo.IsVerAlignChanged)
                {
                    textRichTextBox.VerticalContentAlignment = richTextBox.VerticalContentAlignment = (VerticalAlignment)itemInfo.VerAlign;

                }

                TextRange rtext = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                TextRange ttext = new TextRange(textRichTextBox.Document.ContentStart, textRichTextBox.Document.ContentEnd);
                // Colour and family are replaced only when the flag is false and
                // RichTextBoxUtils.IsChangeProperty reports no difference from the old theme's
                // value. The new value goes to the view model and to the whole text of both boxes.
                if (!itemInfo.IsFontColorChanged && !RichTextBoxUtils.IsChangeProperty(richTextBox, "Foreground", oldItemInfo.TextFont.FontForeground.ToString()))
                {
                    plateControlViewModel.PlateControlModel.TextFontModel.FontForeground = itemInfo.TextFont.FontForeground;
                    rtext.ApplyPropertyValue(TextBlock.ForegroundProperty, itemInfo.TextFont.FontForeground);
                    ttext.ApplyPropertyValue(TextBlock.ForegroundProperty, itemInfo.TextFont.FontForeground);
                }

                if (!itemInfo.IsFontFamilyChanged && !RichTextBoxUtils.IsChangeProperty(richTextBox, "FontFamily", oldItemInfo.TextFont.FontFamily.ToString()))
                {
                    plateControlViewModel.PlateControlModel.TextFontModel.FontFamily = itemInfo.TextFont.FontFamily;
                    rtext.ApplyPropertyValue(TextBlock.FontFamilyProperty, itemInfo.TextFont.FontFamily);
                    ttext.ApplyPropertyValue(TextBlock.FontFamilyProperty, itemInfo.TextFont.FontFamily);
                }
                // Font size follows the same two conditions, written as nested checks.
                if (!itemInfo.IsFontSizeChanged)
                {
                    if (!RichTextBoxUtils.IsChangeProperty(richTextBox, "FontSize", oldItemInfo.TextFont.FontSize.ToString()))
                    {
                        plateControlViewModel.PlateControlModel.TextFontModel.FontSize = itemInfo.TextFont.FontSize;
                        rtext.ApplyPropertyValue(TextBlock.FontSizeProperty, itemInfo.TextFont.FontSize.ToString());
                        ttext.ApplyPropertyValue(TextBlock.FontSizeProperty, itemInfo.TextFont.FontSize.ToString());
                    }
                }
            }
            // Size and position apply to every plate type, not only to text.
            if (!itemInfo.IsSizeChanged)
            {
                item.Width = itemInfo.Width;
                item.Height = itemInfo.Height;
            }
            if (!itemInfo.IsLocationChanged)
            {
                // Position is stored as the attached Canvas properties, which GetItemInfo reads
                // back.
                Canvas.SetLeft(item, itemInfo.Left);
                Canvas.SetTop(item, itemInfo.Top);
            }
            // A negative PlateControlIndex is filled from the new entry; an index the item already
            // has is kept.
            if (item.PlateControlIndex < 0)
            {
                item.PlateControlIndex = itemInfo.PlateIndex;
            }
        }

        /// <summary>
        /// 获取模板控件信息
        /// </summary>
        /// <param name="item">模板控件元素</param>
        /// <returns>控件信息</returns>
        private ThemePlateModel GetItemInfo(DesignerItem item)
        {
            // Takes a snapshot of the item's current size, position and index. Canvas.GetLeft and
            // GetTop return NaN for an item whose position was never set.
            ThemePlateModel itemInfo = new ThemePlateModel();
            itemInfo.Width = item.Width;
            itemInfo.Height = item.Height;
            itemInfo.Left = Canvas.GetLeft(item);
            itemInfo.Top = Canvas.GetTop(item);
            itemInfo.PlateIndex = item.PlateControlIndex;
            // Text items also carry their plate type and font settings from the view model, and
            // image and video items only their type; any other item keeps the default type of a
            // new ThemePlateModel.
            if (item.ChildTypeExtend == DesignerItemType.TextPlateControl)
            {
                PlateControlViewModel plateControlViewModel = (item.Content as PlateControl).DataContext as PlateControlViewModel;
                itemInfo.PlateType = plateControlViewModel.ControlExtendType;
                itemInfo.TextFont.FontAlign = plateControlViewModel.PlateControlModel.TextFontModel.FontAlign;
                itemInfo.TextFont.FontFamily = plateControlViewModel.PlateControlModel.TextFontModel.FontFamily;
                itemInfo.TextFont.FontSize = plateControlViewModel.PlateControlModel.TextFontModel.FontSize;
                itemInfo.TextFont.FontForeground = plateControlViewModel.PlateControlModel.TextFontModel.FontForeground;
            }
            else if (item.ChildTypeExtend == DesignerItemType.ImagePlateControl)
            {
                itemInfo.PlateType = PlateControlType.Image;
            }
            else if (item.ChildTypeExtend == DesignerItemType.MoviePlateControl)
            {
                itemInfo.PlateType = PlateControlType.Media;
            }
            return itemInfo;
        }

        /// <summary>
        /// 创建模板信息
        /// </summary>
        public void CtreatePageStyleMethod(string pageStyleType, string theme, bool IsLoad = false)
        {
            // Both lists are recreated on each call; CreatePlateItem and LoadControlFile add to
            // newList.
            newList = new List<FrameworkElement>();
            dataobject = new List<ChangeRepresentationObject>();
            // The style name is parsed case-sensitively, and a name that is not a PlateStyleType
            // member makes Enum.Parse throw ArgumentException before the page is touched.
            PlateStyleType styleType = (PlateStyleType)Enum.Parse(typeof(PlateStyleType), pageStyleType, false);
            // Cleared before the new style is stored, so the old items are saved under the old
            // layout's slot mapping.
            ClearPageStyle();
            PlateControlFactory plateControlFactory = new PlateControlFactory();
            PlateControl plateControl = new PlateControl();

            _currentDesignerCavs.PlateStyleType = styleType;
            // A style below 1 leaves the page with no template items and clears the selection.
            int i = (int)_currentDesignerCavs.PlateStyleType - 1;
            //按照模板样式来查找当前主题下的模板样式信息
            if (i < 0 || i > ThemePlateDefaultValue.TemplateTypeList.Count)
            {
                _currentDesignerCavs.SelectionService.ClearSelection();
                _currentDesignerCavs.SelectionService.CurrentSelection.Clear();
                _currentDesignerCavs.CurrentItemList = null;
                return;
            }
            int imageOrMovieIndex = 0;
            string pageTemplateType = ThemePlateDefaultValue.TemplateTypeList[i];

            List<ThemePlateModel> templateList;
            // The theme argument, not Course.ThemeId, chooses which template list is used.
            if (Course.CoursewareStaticList.ThemeTemplateValue.Keys.Contains(theme))
            {
                templateList = Course.CoursewareStaticList.ThemeTemplateValue[theme][pageTemplateType];

            }
            else
            {
                templateList = ThemePlateDefaultValue.DefaultTemplateValue[pageTemplateType];
            }
            foreach (ThemePlateModel themePlateInfo in templateList)
            {
                // Automatic font size and family adjustment is turned off on each template entry
                // before it is used.
                themePlateInfo.TextFont.AutoChangeFontSize = false;
                themePlateInfo.TextFont.AutoChangeFamily = false;
                // Image entries take saved paths in template order, and imageOrMovieIndex counts
                // the image slots used so far.
                if (themePlateInfo.PlateType == PlateControlType.Image)
                {
                    // Example: entries Title, Image, Image load FirstImage and then SecondImage
                    // when those paths are set, and build empty placeholders where a path is null
                    // or empty.
                    if (imageOrMovieIndex == 0)
                    {
                        if (_currentDesignerCavs.PlateControlInfo.FirstImage != null && _currentDesignerCavs.PlateControlInfo.FirstImage != "")
                        {
                            LoadControlFile(themePlateInfo, _currentDesignerCavs.PlateControlInfo.FirstImage);
                        }
                        else
                        {
                            CreatePlateItem(styleType, themePlateInfo);
                        }
                        imageOrMovieIndex = 1;
                    }
                    else if (imageOrMovieIndex == 1)
                    {
                        if (_currentDesignerCavs.PlateControlInfo.SecondImage != null && _currentDesignerCavs.PlateControlInfo.SecondImage != "")
                        {
                            LoadControlFile(themePlateInfo, _currentDesignerCavs.PlateControlInfo.SecondImage);
                        }
                        else
                        {
                            CreatePlateItem(styleType, themePlateInfo);
                        }
                        imageOrMovieIndex = 2;
                    }
                    else if (imageOrMovieIndex == 2)
                    {
                        if (_currentDesignerCavs.PlateControlInfo.ThirdImage != null && _currentDesignerCavs.PlateControlInfo.ThirdImage != "")
                        {
                            LoadControlFile(themePlateInfo, _currentDesignerCavs.PlateControlInfo.ThirdImage);
                        }
                        else
                        {
                            CreatePlateItem(styleType, themePlateInfo);
                        }
                    }
                }
                else if (themePlateInfo.PlateType == PlateControlType.Media)
                {
                    if (_currentDesignerCavs.PlateControlInfo.FirstMovie != null && _currentDesignerCavs.PlateControlInfo.FirstMovie != "")
                    {
                        LoadControlFile(themePlateInfo, _currentDesignerCavs.PlateControlInfo.FirstMovie);
                    }
                    else
                    {
                        CreatePlateItem(styleType, themePlateInfo);
                    }
                    // A video entry sets the counter to 1, so an image listed after it uses
                    // SecondImage.
                    imageOrMovieIndex = 1;
                }
                else
                {
                    // Every other entry is a text slot, built with the text saved for its type.
                    CreatePlateItem(styleType, themePlateInfo);
                }
            }
            // LoadControlFile selected each item it added, so the selection is cleared once every
            // slot exists.
            _currentDesignerCavs.SelectionService.ClearSelection();
            _currentDesignerCavs.SelectionService.CurrentSelection.Clear();
            _currentDesignerCavs.CurrentItemList = null;
        }


        /// <summary>
        /// 清除文本富文本框的文本样式
        /// </summary>
        /// <param name="richTextBox"></param>
        private void ClearRichTextStyle(RichTextBox richTextBox)
        {
            // Removes all formatting from the selection, then, if the selection starts and ends in
            // items of one list, switches that list's markers off according to their kind.
            richTextBox.Selection.ClearAllProperties();
            Paragraph start = richTextBox.Selection.Start.Paragraph;
            Paragraph end = richTextBox.Selection.End.Paragraph;

            // Both ends must sit in the same List; a selection across two lists, or outside any
            // list, keeps its markers.
            if (start != null && end != null && start.Parent is ListItem && end.Parent is ListItem && object.ReferenceEquals(((ListItem)start.Parent).List, ((ListItem)end.Parent).List))
            {
                switch (((ListItem)start.Parent).List.MarkerStyle)
                {
                    // Bullet-style markers are switched with ToggleBullets, and the Roman, Latin
                    // and decimal kinds with ToggleNumbering; any other marker style is left as it
                    // is.
                    case TextMarkerStyle.Disc:
                    case TextMarkerStyle.Circle:
                    case TextMarkerStyle.Square:
                    case TextMarkerStyle.Box:
                        EditingCommands.ToggleBullets.Execute(null, richTextBox.Document);
                        break;
                    case TextMarkerStyle.LowerRoman:
                    case TextMarkerStyle.UpperRoman:
                    case TextMarkerStyle.LowerLatin:
                    case TextMarkerStyle.UpperLatin:
                    case TextMarkerStyle.Decimal:
                        EditingCommands.ToggleNumbering.Execute(null, richTextBox);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
