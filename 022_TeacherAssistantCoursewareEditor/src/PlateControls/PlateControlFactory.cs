/*
 * Builds PlateControl views for slide plates, either from a theme plate description or from a
 * designer item, and gives each one a PlateControlViewModel as its DataContext. Title, subtitle
 * and content plates get two stacked RichTextBoxes: a read-only-style hint box and an editable
 * box. Image and media plates get a hint TextBlock plus an icon. The intermediate controls sit in
 * static fields that each call overwrites and that Clear sets to null. plateControlText holds the
 * hint text for each plate type, and the theme overload reads it without creating it, so a factory
 * instance or a designer-item call must have set it first.
 */
using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Model.Themes;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Model.PlateControls;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Documents;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PlateControls
{
    public class PlateControlFactory
    {
        /// <summary>
        /// These scratch references are shared by every call and hold only the controls from the
        /// most recent build.
        /// </summary>
        static PlateTextControl plateTextControl;
        static PlateFileControl plateFileControl;
        static TextBlock textBlock;
        static RichTextBox textRTB;
        static RichTextBox richTextBox;
        static Image controlImg;
        /// <summary>
        /// Hint text keyed by PlateControlType, read by both CreatePlateControl overloads.
        /// </summary>
        public static PlateControlText plateControlText;

        /// <summary>
        /// Constructing an instance replaces the shared text table for all callers.
        /// </summary>
        public PlateControlFactory()
        {
            plateControlText = new PlateControlText();
        }

        /// <summary>
        /// After this, the theme overload cannot read hint text until the constructor or the
        /// designer-item overload sets plateControlText again.
        /// </summary>
        public static void Clear()
        {
            plateTextControl = null;
            plateFileControl = null;
            textBlock = null;
            textRTB = null;
            richTextBox = null;
            controlImg = null;
            plateControlText = null;
        }

        /// <summary>
        /// Converts a HorizontalAlignment value (Left 0, Center 1, Right 2, Stretch 3) to a
        /// TextAlignment value (Left 0, Right 1, Center 2, Justify 3). For example, 1 (Center)
        /// returns 2 (TextAlignment.Center), 3 (Stretch) returns 3 (Justify), and any out-of-range
        /// index also returns 3.
        /// </summary>
        public static int HorAlignToTextAlign(int index)
        {
            if (index < 0 || index > 3)
            {
                return 3;
            }
            if (index == 1)
            {
                return 2;
            }
            if (index == 2)
            {
                return 1;
            }
            return index;
        }

        public static PlateControl CreatePlateControl(ThemePlateModel themePlateInfo, TeacherAssistant.CoursewareEditor.PageManager.Courseware course)
        {
            PlateControl control = new PlateControl();
            // Each dimension is the plate size minus GlobalConfig.ITMEPADDING.
            control.Width = themePlateInfo.Width- GlobalConfig.ITMEPADDING;
            control.Height = themePlateInfo.Height-GlobalConfig.ITMEPADDING;
            PlateControlViewModel viewModel = new PlateControlViewModel(themePlateInfo);
            
            switch (themePlateInfo.PlateType)
            {
                case PlateControlType.Title:
                case PlateControlType.SubTitle:
                case PlateControlType.Content:
                    plateTextControl = new PlateTextControl();
                    // Relies on the PlateTextControl content being a Grid whose child 0 is the
                    // hint RichTextBox and whose child 1 is the editable one. Any other layout
                    // leaves these null and the next lines throw.
                    textRTB = (plateTextControl.Content as Grid).Children[0] as RichTextBox;
                    richTextBox = (plateTextControl.Content as Grid).Children[1] as RichTextBox;
                    richTextBox.Height = richTextBox.MinHeight = themePlateInfo.Height - GlobalConfig.ITMEPADDING;
                    // HorAlign is cast straight to HorizontalAlignment, but text alignment goes
                    // through HorAlignToTextAlign because the two enums order Center and Right
                    // differently.
                    textRTB.HorizontalAlignment = richTextBox.HorizontalAlignment = (HorizontalAlignment)themePlateInfo.HorAlign;
                    textRTB.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, (TextAlignment)(PlateControlFactory.HorAlignToTextAlign(themePlateInfo.HorAlign)));
                    // Only the hint box gets the placeholder text; the editable box starts empty.
                    textRTB.AppendText(plateControlText.controlTextList[themePlateInfo.PlateType]);
                    viewModel.PlateControlModel.TextFontModel.FontAlign = (TextAlignment)(PlateControlFactory.HorAlignToTextAlign(themePlateInfo.HorAlign));
                    viewModel.PlateControlModel.TextFontModel.MaxFontSize = themePlateInfo.TextFont.FontSize;
                    viewModel.PlateControlModel.StylesItemModel.CourseID = course.CoursewareID.ToString();
                    viewModel.PlateControlModel.StylesItemModel.IsPushStack = true;
                    // The theme font is applied over each whole document, the editable box first
                    // and then the hint box. The font size is passed as a string.
                    TextRange tr = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    tr.ApplyPropertyValue(TextBlock.ForegroundProperty, themePlateInfo.TextFont.FontForeground);
                    tr.ApplyPropertyValue(TextBlock.FontSizeProperty, themePlateInfo.TextFont.FontSize.ToString());
                    tr.ApplyPropertyValue(TextBlock.FontFamilyProperty, themePlateInfo.TextFont.FontFamily);
                    tr = new TextRange(textRTB.Document.ContentStart, textRTB.Document.ContentEnd);
                    tr.ApplyPropertyValue(TextBlock.ForegroundProperty, themePlateInfo.TextFont.FontForeground);
                    tr.ApplyPropertyValue(TextBlock.FontSizeProperty, themePlateInfo.TextFont.FontSize.ToString());
                    tr.ApplyPropertyValue(TextBlock.FontFamilyProperty, themePlateInfo.TextFont.FontFamily);
                    // 要点模板需要增加重点前缀
                    if (themePlateInfo.PlateType == PlateControlType.Content)
                    {
                        // Bullets are toggled in both boxes so the hint and the input look alike.
                        // The hint box is then locked against editing.
                        EditingCommands.ToggleBullets.Execute(null, textRTB);
                        EditingCommands.ToggleBullets.Execute(null, richTextBox);
                        textRTB.IsReadOnly = true;

                        // Takes the list that ToggleBullets just created around the caret's
                        // paragraph in the editable box and sets its marker to Disc. This only
                        // works if the toggle wrapped that paragraph in a ListItem.
                        System.Windows.Documents.Paragraph para = richTextBox.Selection.Start.Paragraph;
                        System.Windows.Documents.ListItem listItem = para.Parent as System.Windows.Documents.ListItem;
                        listItem.List.MarkerStyle = System.Windows.TextMarkerStyle.Disc;
                    }
                    control.Content = plateTextControl;
                    textRTB.VerticalContentAlignment = richTextBox.VerticalContentAlignment = (VerticalAlignment)themePlateInfo.VerAlign;
                    break;
                case PlateControlType.Image:
                case PlateControlType.Media:
                    // The plate type name picks both the icon file and the hint text, e.g. Image
                    // gives Images/Plate/Image.png.
                    plateFileControl = CreatePlateFileControl(themePlateInfo.PlateType.ToString(), plateControlText.controlTextList[themePlateInfo.PlateType]);
                    control.Content = plateFileControl;
                    break;

            }
            // Plate types not handled by the switch get a PlateControl with no content, only the
            // view model.
            control.DataContext = viewModel;
            return control;
        }

        /// <summary>
        /// Always builds a file plate for the given type. It uses a fresh text table and a default
        /// view model whose font size is 24.
        /// </summary>
        public static PlateControl CreatePlateControl(DesignerItem designerItem, PlateControlType plateControlType)
        {
            PlateControl control = new PlateControl();
            plateControlText = new PlateControlText();
            PlateControlViewModel viewModel = new PlateControlViewModel();
            viewModel.ControlExtendType = plateControlType;
            viewModel.PlateControlModel.TextFontModel.FontSize = 24;
            control.Width = designerItem.Width - GlobalConfig.ITMEPADDING;
            control.Height = designerItem.Height-GlobalConfig.ITMEPADDING; 
            plateFileControl = CreatePlateFileControl(plateControlType.ToString(), plateControlText.controlTextList[plateControlType]);
            control.Content = plateFileControl;
            control.DataContext = viewModel;
            return control;
        }

        /// <summary>
        /// Expects the PlateFileControl content to be a Grid with a TextBlock at child 0 and an
        /// Image at child 1.
        /// </summary>
        public static PlateFileControl CreatePlateFileControl(string ControlType, string tipText)
        {
            plateFileControl = new PlateFileControl();
            textBlock = (plateFileControl.Content as Grid).Children[0] as TextBlock;
            controlImg = (plateFileControl.Content as Grid).Children[1] as Image;
            textBlock.Text = tipText;
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();

            // The icon path is Images/Plate/ followed by ControlType and .png, resolved as a
            // resource of the BasicElements assembly.
            bitmapImage.UriSource = new Uri(GetApplicationImagePath("Images/Plate/" + ControlType + ".png"));
            bitmapImage.EndInit();
            controlImg.Source = bitmapImage;
            return plateFileControl;
        }

        /// <summary>
        /// Builds a WPF pack URI that points at a resource compiled into the
        /// TeacherAssistant.CoursewareEditor.BasicElements assembly.
        /// </summary>
        public static string GetApplicationImagePath(string imgPath)
        {
            return "pack://application:,,,/TeacherAssistant.CoursewareEditor.BasicElements;component/" + imgPath;
        }

    }
}
