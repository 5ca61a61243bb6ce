/*
 * Serves as the DataContext of a plate control. It exposes a PlateControlModel and a context-menu
 * visibility flag, both raising change notification through Notify. The theme constructor copies
 * the theme font into the model. SetTempleteCheck finds which style option matches the current
 * model and checks its radio button. HideWaterMark hides the hint box and shows the editable one,
 * using the same Grid layout the factory builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.Converters;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.PlateControls;
using TeacherAssistant.CoursewareEditor.Model.Themes;
using System.Windows;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Model.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel
{
    /// <summary>
    /// 绑定属性类
    /// </summary>
    public class PlateControlViewModel : ObservableObject, ITempleteInPropertyGrid
    {
        #region       绑定变量区                
            
        /// <summary>
        /// Set by the theme constructor, or by the factory for designer-item plates.
        /// </summary>
        public PlateControlType ControlExtendType;
        public DesignerItem designerItem;
        private Visibility _recVisibility;
        private PlateControlModel plateControlModel;
        #region 属性
        /// <summary>
        /// 右键菜单控制移动是否可见
        /// </summary>
        public Visibility RecVisibility
        {
            get
            {
                return _recVisibility;
            }
            set
            {
                _recVisibility = value;
                Notify("RecVisibility");
            }
        }

        /// <summary>
        /// Never returns null: the getter creates a new model on first read, or after null has been
        /// assigned through the setter.
        /// </summary>
        public PlateControlModel PlateControlModel
        {
            get
            {
                if (plateControlModel == null)
                {
                    plateControlModel = new PlateControlModel();
                }
                return plateControlModel;
            }
            set
            {
                plateControlModel = value;
                Notify("PlateControlModel");
            }
        }   
        #endregion 
        #region 构造函数
        #endregion 方法
        public PlateControlViewModel()
        {
        }


        /// <summary>
        /// Assigns the backing field directly, so no change notification is raised. The base font
        /// family and size keep the theme values alongside the current ones.
        /// </summary>
        public PlateControlViewModel(ThemePlateModel themePlateInfo)
        {
            ControlExtendType = themePlateInfo.PlateType;
            plateControlModel = new PlateControlModel();
            plateControlModel.TextFontModel.AutoChangeFamily = false;
            plateControlModel.TextFontModel.AutoChangeFontSize = false;
            plateControlModel.TextFontModel.FontAlign = themePlateInfo.TextFont.FontAlign;
            plateControlModel.TextFontModel.FontAligns = themePlateInfo.TextFont.FontAlign.ToString();
            plateControlModel.TextFontModel.BaseFontFamily = plateControlModel.TextFontModel.FontFamily = themePlateInfo.TextFont.FontFamily;
            plateControlModel.TextFontModel.BaseFontSize = plateControlModel.TextFontModel.FontSize = themePlateInfo.TextFont.FontSize;
            plateControlModel.TextFontModel.FontForeground = themePlateInfo.TextFont.FontForeground;
        }

        /// <summary>
        /// Walks the style groups in order. It checks the radio button of the first group that has
        /// a matching key with a non-null button and returns that group's index. It returns -1 when
        /// nothing matches, including for an empty list.
        /// </summary>
        public int SetTempleteCheck(List<Dictionary<StylesItemModel, RadioButton>> retList)
        {
            for (int i = 0; i < retList.Count; i++)
            {
                StylesItemModel modelTmp = null;
                switch (i)//示例文本的4个key分别为空白文本框，默认背景文本框为空白，指定背景，指定边框
                {
                    case 0:
                        // Group 0 matches when the model has no background brush and the key's
                        // font family equals the model's. The brush test does not look at the key.
                        modelTmp = retList[i].Keys.FirstOrDefault(
                            w => PlateControlModel.StylesItemModel.BackgroundBrush == null &&
                                 PlateControlModel.StylesItemModel.BackgroundBrush == null &&
                                 w.ItemStylesFontModel.FontFamily.Equals(PlateControlModel.TextFontModel.FontFamily));
                        break;
                    case 1:
                    // Groups 1 and 2 need the key's border brush, background brush and font family
                    // all to equal the model's. Groups from index 3 onward leave modelTmp null and
                    // never match.
                    case 2:
                        modelTmp = retList[i].Keys.FirstOrDefault(
                            w => w.ItemStylesFontModel.TextBorderBrush.Equals(PlateControlModel.StylesItemModel.BorderBrush) &&
                                 w.ItemStylesFontModel.TextBackgroundBrush.Equals(PlateControlModel.StylesItemModel.BackgroundBrush) &&
                                 w.ItemStylesFontModel.FontFamily.Equals(PlateControlModel.TextFontModel.FontFamily));
                        break;
                }
                if (modelTmp != null)
                {
                    RadioButton rb = retList[i][modelTmp];
                    if (rb != null)
                    {
                        rb.IsChecked = true;
                        return i;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Hides child 0 of the parent Grid, keeping its layout space, and makes rich visible. It
        /// does nothing if rich is not inside a Grid with at least two children, or if child 0 is
        /// not a RichTextBox.
        /// </summary>
        public void HideWaterMark(RichTextBox rich)
        {
            Grid grid = rich.Parent as Grid;
            if (grid != null && grid.Children.Count >= 2)
            {
                RichTextBox hintRich = grid.Children[0] as RichTextBox;
                if (hintRich != null)
                {
                    hintRich.Visibility = System.Windows.Visibility.Hidden;
                    rich.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        #endregion
    }
}
