using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    ///     FillTest.xaml 的交互逻辑
    /// </summary>
    public partial class FillTest : UserControl, IGetResourceXml, IElementControl, IDeleteRelease, IPlayStop, IQuestionsMedia
    {
        #region Can Delete

        public bool CanDelete { get { return true; } }

        #endregion

        #region 构造函数

        private List<UserControl> mediaList = new List<UserControl>();
        /// <summary>
        /// 构造函数
        /// </summary>
        public FillTest()
        {
            InitializeComponent();

            this.AddEvent();

            FillTestViewMoel clozeVm = new FillTestViewMoel();
            clozeVm.AnalyseBox = FillAnalyseBox;
            clozeVm.FillTestBox = FillTestBox;
            DataContext = clozeVm;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="clozeVm"></param>
        public FillTest(FillTestViewMoel clozeVm)
        {
            InitializeComponent();

            this.AddEvent();

            clozeVm.AnalyseBox = FillAnalyseBox;
            clozeVm.FillTestBox = FillTestBox;
            DataContext = clozeVm;
        }

        #endregion

        #region Event Handler

        private static MyScrollViewer scroll1 = null;
        private static double maxWidth = 840;

        private void FillTestBox_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FillTestViewMoel vm = DataContext as FillTestViewMoel;

            if (vm != null && vm.FillTestControl != null)
            {
                vm.FillTestControl.ForEach(item => { item.IsSelected = false; });
                vm.FillTestResource.ToList().ForEach(item => { item.IsSelect = false; });
                vm.CurrentTestResource = null;
            }

            scroll1 = scrollViewer1;
            if (vm.TemplateModel == TeachingTemplateEnum.TemplateType.Image)
            {
                maxWidth = 640;
            }
            else
            {
                maxWidth = 840;
            }
            System.Windows.Point p = e.GetPosition(FillTestBox);
            PointHitTestParameters hitParams = new PointHitTestParameters(p);
            VisualTreeHelper.HitTest(FillTestBox, HitTestFilter, HitTestCallback, hitParams);
            if (vm != null && vm.FillTestControl != null)
            {
                List<FillTestControl> temp =
                    vm.FillTestControl.Where(item => item.IsSelected).ToList();
                if (temp.Count > 0)
                {
                    int index = vm.FillTestControl.IndexOf(temp[0]);
                    vm.ChoiceIndex = index;
                    vm.CurrentTestResource = vm.FillTestResource[index];
                }
            }
        }

        private void FillTestBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FillTestViewMoel vm = DataContext as FillTestViewMoel;
        }

        private static HitTestResultBehavior HitTestCallback(HitTestResult result)
        {
            FillTestControl rectHit = result.VisualHit as FillTestControl;
            if (rectHit != null)
            {
                return HitTestResultBehavior.Stop;
            }

            return HitTestResultBehavior.Continue;
        }

        private static HitTestFilterBehavior HitTestFilter(DependencyObject o)
        {
            Type t = o.GetType();
            switch (t.Name)
            {
                case "FillTestControl":
                    FillTestControl control = o as FillTestControl;
                    if (control != null)
                    {
                        FillTestControlViewModel vm =
                            control.DataContext as FillTestControlViewModel;
                        if (vm != null)
                        {
                            if (vm.ClozeControlFocusCommand != null)
                                vm.ClozeControlFocusCommand(control);

                            vm.IsSelect = true;
                        }

                        if (vm.FillControlState != TeachingTemplateEnum.GalleryState.Edit)
                        {
                            control.IsSelected = true;
                        }
                    }
                    return HitTestFilterBehavior.Stop;
            }

            return HitTestFilterBehavior.Continue;
        }

        #endregion

        #region IGetResourceXml

        /// <summary>
        /// 保存成XML
        /// </summary>
        /// <param name="rawitem"></param>
        /// <returns></returns>
        public XElement Save(XElement rawitem)
        {
            FillTestViewMoel vm = DataContext as FillTestViewMoel;

            if (!vm.IsEditedMode && !string.IsNullOrEmpty(vm.XML))
                return XDocument.Parse(vm.XML).Root;

            vm.GetListBoxItems(InsetBlankBox, true, -1);
            vm.FillTestDocumentString = ImageContentViewModel.SaveFlowDocument(ClearInlineUI());
            vm.AnalyseDocumentString = ImageContentViewModel.SaveFlowDocument(FillAnalyseBox.Document);
            return XDocument.Parse(vm.SerializeToXml()).Root;
        }

        /// <summary>
        /// 清除富文本中的行内ui控件。
        /// </summary>
        /// <returns>复制的Document</returns>
        private FlowDocument ClearInlineUI()
        {
            // 复制一份FlowDocument
            FlowDocument copyflow = XamlReader.Parse(XamlWriter.Save(FillTestBox.Document)) as FlowDocument;
            // 删除复制的FlowDocument中所有InlineUIContainer的Child
            for (int i = 0; i < copyflow.Blocks.Count; i++)
            {
                Block block = copyflow.Blocks.ToList()[i];
                switch (block.GetType().Name)
                {
                    case "List":
                        List list = block as List;
                        BlockCollection listBlocks = list.ListItems.FirstListItem.Blocks;
                        for (int j = 0; j < listBlocks.Count; j++)
                        {
                            Paragraph pc = listBlocks.ToList()[j] as Paragraph;
                            if (pc != null)
                            {
                                InlineCollection inlines = pc.Inlines;
                                for (int k = 0; k < inlines.Count; k++)
                                {
                                    if (inlines.ToList()[k] is InlineUIContainer)
                                    {
                                        InlineUIContainer inlineUi = inlines.ToList()[k] as InlineUIContainer;
                                        inlineUi.Child = null;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        Paragraph item = block as Paragraph;
                        if (item != null)
                        {
                            for (int m = 0; m < item.Inlines.Count; m++)
                            {
                                Inline inline = item.Inlines.ToList()[m];
                                if (inline is InlineUIContainer)
                                {
                                    InlineUIContainer inlineUi = inline as InlineUIContainer;
                                    inlineUi.Child = null;
                                }
                            }
                        }
                        break;
                }
            }
            return copyflow;
        }

        /// <summary>
        /// 非编辑模式下载入中空题
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isEdited"></param>
        /// <returns></returns>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            return new FillTest();
        }

        /// <summary>
        /// 编辑模式下载入中空题
        /// </summary>
        /// <param name="item"></param>
        /// <param name="course"></param>
        /// <param name="isEdited"></param>
        /// <returns></returns>
        public static IElementControl Loads(XElement item, Courseware course, bool isEdited = false)
        {
            FillTestViewMoel clozeVm =
                FillTestViewMoel.DeserializeDataContractFromXml(item.ToString());
            clozeVm.Course = course;
            FillTest result = new FillTest(clozeVm);
            BasicRichTextBox fillTestBox = result.FindName("FillTestBox") as BasicRichTextBox;
            BasicRichTextBox fillAnalyseBox = result.FindName("FillAnalyseBox") as BasicRichTextBox;
            result.FindName("InsetBlankBox");
            if (isEdited)
            {
                clozeVm.ChoiceIndex = 0;
            }

            if (clozeVm.FillTestResource.Count > 0)
            {
                clozeVm.CurrentTestResource = clozeVm.FillTestResource[0];
            }
            //加载选择题题干XML
            if (fillTestBox != null)
            {
                XElement titleXElemet = item.Element("FillTestDocumentString");
                if (titleXElemet != null)
                {
                    FlowDocument loaded = Common.XamlContentReader.ParseFlowDocument(titleXElemet.Value) ?? new FlowDocument();
                    MyFlowDocument title = new MyFlowDocument();
                    foreach (Block block in loaded.Blocks.ToList())
                    {
                        loaded.Blocks.Remove(block);
                        title.Blocks.Add(block);
                    }
                    clozeVm.TitleDocument = title;
                }
            }
            clozeVm.FillTestControl = new List<FillTestControl>();
            int maxFontSize = (int)fillTestBox.FontSize;
            for (int i = 0; i < clozeVm.TitleDocument.Blocks.Count; i++)
            {
                Block block = clozeVm.TitleDocument.Blocks.ToList()[i];
                maxFontSize = (int)fillTestBox.FontSize;
                switch (block.GetType().Name)
                {
                    case "List":
                        List list = block as List;
                        BlockCollection listBlocks = list.ListItems.FirstListItem.Blocks;
                        for (int j = 0; j < listBlocks.Count; j++)
                        {
                            Paragraph pc = listBlocks.ToList()[j] as Paragraph;
                            if (pc != null)
                            {
                                InlineCollection inlines = pc.Inlines;
                                for (int k = 0; k < inlines.Count; k++)
                                {
                                    if (inlines.ToList()[k] is InlineUIContainer)
                                    {
                                        InlineUIContainer inlineUi = inlines.ToList()[k] as InlineUIContainer;
                                        LoadInlineUiContainer(inlineUi, clozeVm);
                                    }
                                    if (inlines.ToList()[k].FontSize > maxFontSize)
                                    {
                                        maxFontSize = (int)inlines.ToList()[k].FontSize;
                                    }
                                }
                                if (isEdited)
                                {
                                    list.LineHeight = pc.LineHeight = (int)Math.Round((maxFontSize + maxFontSize / 5) * 1.0);
                                }
                            }
                        }
                        break;
                    default:
                        Paragraph paragraph = block as Paragraph;
                        if (paragraph != null)
                        {
                            for (int m = 0; m < paragraph.Inlines.Count; m++)
                            {
                                Inline inline = paragraph.Inlines.ToList()[m];
                                if (inline is InlineUIContainer)
                                {
                                    InlineUIContainer inlineUi = inline as InlineUIContainer;
                                    LoadInlineUiContainer(inlineUi, clozeVm);
                                }
                                if (paragraph.Inlines.ToList()[m].FontSize > maxFontSize)
                                {
                                    maxFontSize = (int)paragraph.Inlines.ToList()[m].FontSize;
                                }
                            }
                            if (isEdited)
                            {
                                paragraph.LineHeight = (int)Math.Round((maxFontSize + maxFontSize / 5) * 1.0);
                            }
                        }
                        break;
                }
            }

            if (fillAnalyseBox != null)
            {
                XElement titleXElemet = item.Element("AnalyseDocumentString");
                if (titleXElemet != null)
                    fillAnalyseBox.Document = Common.XamlContentReader.ParseFlowDocument(titleXElemet.Value) ?? fillAnalyseBox.Document;
            }
            //添加Course引用
            foreach (FillTestControlViewModel t in clozeVm.FillTestResource)
            {
                t.Course = course;
            }
            if (isEdited)
            {
                clozeVm.FillState = TeachingTemplateEnum.GalleryState.Preview;
                clozeVm.FillTestResource.ToList().ForEach(items => { items.FillControlState = TeachingTemplateEnum.GalleryState.Preview; });
                clozeVm.FillTestMode = Core.Model.DisplayMode.Preview;
            }
            else
            {
                clozeVm.FillTestMode = Core.Model.DisplayMode.Edit;
            }

            clozeVm.IsEditedMode = !isEdited;

            return result;
        }

        /// <summary>
        /// 加载行内ui控件
        /// </summary>
        /// <param name="container"></param>
        /// <param name="fillVm"></param>
        private static void LoadInlineUiContainer(InlineUIContainer container, FillTestViewMoel fillVm)
        {
            FillTestControl clozeControl = new FillTestControl();

            fillVm.FillTestControl.Add(clozeControl);
            int index = fillVm.FillTestControl.IndexOf(clozeControl);
            container.Unloaded -= fillVm.inlineUiContainer_Unloaded;
            container.Unloaded += fillVm.inlineUiContainer_Unloaded;
            container.ContextMenuOpening -= fillVm.inlineUiContainer_ContextMenuOpening;
            container.ContextMenuOpening += fillVm.inlineUiContainer_ContextMenuOpening;
            clozeControl.DataContext = fillVm.FillTestResource[index];
            clozeControl.ClozeControlId = fillVm.FillTestResource[index].ClozeControlId;
            container.Child = clozeControl;
            fillVm.FillTestInlineContainer.Add(container, clozeControl);
            fillVm.FillTestControlContainer.Add(clozeControl.ClozeControlId, fillVm.FillTestResource[index]);
        }
        #endregion

        #region IGetResourceXml

        public string ResourceName
        {
            get { return "TestQuestions"; }
        }

        List<string> IGetResourceXml.GetResourceXml()
        {
            List<string> result = new List<string>();
            if (DataContext is FillTestViewMoel)
            {
                FillTestViewMoel viewModel = DataContext as FillTestViewMoel;
                if (!string.IsNullOrEmpty(viewModel.Media))
                {
                    result.Add(@"TestQuestions\" + Path.GetFileName(viewModel.Media));
                }
            }
            return result;
        }

        #endregion

        #region IDeleteRelease

        public void ReleaseObject()
        {
            StopAllMedia();
        }

        #endregion

        #region IPlayStop

        public void StopAtPlayMode()
        {
            StopAllMedia();

            FillTestViewMoel evm = DataContext as FillTestViewMoel;
            if (evm != null)
            {
                evm.IsSwitchPage = true;
            }
        }

        #endregion

        #region IQuestionsMedia

        public List<UserControl> MediaList
        {
            get { return mediaList; }
            set { mediaList = value; }
        }

        public void AddMedia(UserControl media)
        {
            if (MediaList == null)
                return;
            MediaList.Add(media);
        }

        public void StopAllMedia()
        {
            if (MediaList == null)
                return;
            foreach (UserControl media in MediaList)
            {
                if (media != null)
                {
                    foreach (object child in (media.Content as Grid).Children)
                    {
                        if (child != null && child is ContentControl
                            && (child as ContentControl).Content is VideoDisplayer)
                        {
                            VideoDisplayer displayer = (child as ContentControl).Content as VideoDisplayer;
                            if (displayer.playerStatus == PlayerStatus.Playing)
                            {
                                displayer.wmStop();
                            }
                        }
                    }
                }
            }
        }

        public void ClearMediaList()
        {
            foreach (UserControl media in MediaList)
            {
                if (media is TestQuestions.View.Controls.AudioControl)
                {
                    (media as TestQuestions.View.Controls.AudioControl).ReleaseObject();
                }
                if (media is TestQuestions.View.Controls.VideoControl)
                {
                    (media as TestQuestions.View.Controls.VideoControl).ReleaseObject();
                }
            }
            MediaList.Clear();
        }

        #endregion

        private void FillTestBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.UndoAction.Equals(UndoAction.Undo) || e.UndoAction.Equals(UndoAction.Redo))
            {
                FillTestViewMoel vm = DataContext as FillTestViewMoel;
                BasicRichTextBox oRichTextBox = sender as BasicRichTextBox;
                if (oRichTextBox != null && vm != null)
                {
                    int index = 0;//记录下index，避免同时删除多个inline，导致这部分数据丢失
                    TextPointer tps = oRichTextBox.Document.ContentStart;
                    int i1 = tps.GetOffsetToPosition(oRichTextBox.CaretPosition);
                    for (int i = 0; i < oRichTextBox.Document.Blocks.Count; i++)
                    {
                        Block block = oRichTextBox.Document.Blocks.ToList()[i];
                        switch (block.GetType().Name)
                        {
                            case "List":
                                List list = block as List;
                                foreach (ListItem listItem in list.ListItems)
                                {
                                    foreach (Block block2 in listItem.Blocks)
                                    {
                                        Paragraph paragraph = block2 as Paragraph;
                                        if (paragraph != null)
                                        {
                                            foreach (Inline inline in paragraph.Inlines)
                                            {
                                                InlineUIContainer inlineObj = inline as InlineUIContainer;
                                                index = RefreashClozeControlViewModel(inlineObj, vm, index);
                                            }
                                        }
                                    }
                                }
                                break;
                            default:
                                Paragraph item = block as Paragraph;
                                if (item != null)
                                {
                                    foreach (Inline inline in item.Inlines)
                                    {
                                        InlineUIContainer inlineObj = inline as InlineUIContainer;
                                        index = RefreashClozeControlViewModel(inlineObj, vm, index);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }

        private int RefreashClozeControlViewModel(InlineUIContainer inlineObj, FillTestViewMoel fillTestVm, int baseIndex)
        {
            if (inlineObj != null && inlineObj.Child != null && inlineObj.Child is FillTestControl)
            {
                FillTestControl control = inlineObj.Child as FillTestControl;
                FillTestControlViewModel vm;
                if (fillTestVm.FillTestControlContainer.TryGetValue(control.ClozeControlId, out vm))
                {
                    if (vm == null)
                        return baseIndex;

                    if (!fillTestVm.FillTestControl.Contains(control)
                    && !fillTestVm.FillTestResource.Contains(vm))
                    {
                        control.DataContext = vm;
                        RefreashClozeControlBinding(control, vm);
                        inlineObj.Unloaded += fillTestVm.inlineUiContainer_Unloaded;
                        inlineObj.ContextMenuOpening += fillTestVm.inlineUiContainer_ContextMenuOpening;
                        if (vm.ChoiceIndex >= fillTestVm.FillTestControl.Count)
                        {
                            fillTestVm.FillTestControl.Add(control);
                            fillTestVm.FillTestResource.Add(vm);
                        }
                        else
                        {
                            fillTestVm.FillTestControl.Insert(vm.ChoiceIndex + baseIndex, control);
                            fillTestVm.FillTestResource.Insert(vm.ChoiceIndex + baseIndex, vm);
                        }
                        for (int i = vm.ChoiceIndex; i < fillTestVm.FillTestResource.Count; i++)
                        {
                            fillTestVm.FillTestResource[i].ChoiceIndex = i;
                        }
                        if (!fillTestVm.FillTestInlineContainer.ContainsKey(inlineObj))
                        {
                            fillTestVm.FillTestInlineContainer.Add(inlineObj, control);
                        }
                        if (!fillTestVm.FillTestControlContainer.ContainsKey(control.ClozeControlId))
                        {
                            fillTestVm.FillTestControlContainer.Add(control.ClozeControlId, vm);
                        }
                        fillTestVm.ClozeTestCount = fillTestVm.FillTestResource.Count;
                        baseIndex++;
                    }
                }
            }
            return baseIndex;
        }

        private void RefreashClozeControlBinding(FillTestControl control, FillTestControlViewModel controlVm)
        {
            Grid grid1 = control.Content as Grid;
            if (grid1 != null)
            {
                Border border1 = grid1.Children[0] as Border;
                if (border1 != null)
                {
                    StackPanel stackPanel1 = border1.Child as StackPanel;
                    TextBlock chocieTitle1 = stackPanel1.Children[0] as TextBlock;
                    Image image1 = grid1.Children[1] as Image;
                    Image image2 = grid1.Children[2] as Image;

                    Binding backgroud1 = new Binding();
                    backgroud1.Path = new PropertyPath("SelectBackColor");
                    backgroud1.Source = controlVm;
                    BindingOperations.SetBinding(control, Control.BackgroundProperty, backgroud1);

                    Binding borderbrush1 = new Binding();
                    borderbrush1.Path = new PropertyPath("SelectBorderColor");
                    borderbrush1.Source = controlVm;
                    BindingOperations.SetBinding(control, Control.BorderBrushProperty, borderbrush1);

                    if (chocieTitle1 != null)
                    {
                        Binding chocietext1 = new Binding();
                        chocietext1.Path = new PropertyPath("ChoiceText");
                        chocietext1.Source = controlVm;
                        BindingOperations.SetBinding(chocieTitle1, TextBlock.TextProperty, chocietext1);
                    }
                    if (image1 != null)
                    {
                        Binding image1Visibility = new Binding();
                        image1Visibility.Path = new PropertyPath("IsRightVisibility");
                        image1Visibility.Source = controlVm;
                        BindingOperations.SetBinding(image1, VisibilityProperty, image1Visibility);
                    }
                    if (image2 != null)
                    {
                        Binding image2Visibility = new Binding();
                        image2Visibility.Path = new PropertyPath("IsWrongVisibility");
                        image2Visibility.Source = controlVm;
                        BindingOperations.SetBinding(image2, VisibilityProperty, image2Visibility);
                    }
                }
            }
        }
        private void FillTest_OnLoaded(object sender, RoutedEventArgs e)
        {
            FillTestViewMoel vm = DataContext as FillTestViewMoel;
            if (vm != null)
            {
                vm.IsSwitchPage = false;
            }
            if (vm != null && !vm.IsLoaded)
            {

                if (vm.FillTestControl != null && vm.FillTestControl.Count > 0)
                {
                    vm.FillTestResource[0].IsSelect = true;
                    vm.FillTestControl[0].IsSelected = true;
                }
                vm.IsLoaded = true;
                vm.CheckHasInterpretation();
            }

            DesignerItem designerItem = Parent as DesignerItem;
            designerItem.Deleted -= item_Deleted;
            designerItem.Deleted += item_Deleted;
        }

        private void item_Deleted(object sender, EventArgs e)
        {
            FillTestViewMoel evm = DataContext as FillTestViewMoel;
            if (evm != null)
            {
                evm.IsSwitchPage = true;
            }
        }

        private void Root_MouseUp(object sender, MouseButtonEventArgs e)
        {
            FillTestViewMoel vm = DataContext as FillTestViewMoel;
            vm.CurrentTestResource = null;
        }

        private void FillTestBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            FillTestViewMoel vm = DataContext as FillTestViewMoel;
            vm.CurrentTestResource = null;
        }

        private void ExampleButton_Click(object sender, RoutedEventArgs e)
        {
            ShowEx.Visibility = Visibility.Visible;
        }


        private void ChoiceBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
                return;
            e.Handled = true;
            FillTestViewMoel vm = DataContext as FillTestViewMoel;
            if (vm.ChoiceIndex + 1 >= vm.FillTestControl.Count)
                return;
            FillTestControlViewModel vc = vm.FillTestResource[vm.ChoiceIndex + 1];
            if (vc == null)
                return;
            vm.FillTestResource.ToList().ForEach(item => item.IsSelect = false);
            vc.IsSelect = true;
            ListBoxItem listBoxItem = InsetBlankBox.ItemContainerGenerator.ContainerFromItem(vc) as ListBoxItem;
            ContentPresenter presenter = Utils.FindVisualChild<ContentPresenter>(listBoxItem);
            BasicRichTextBox choiceBox =
                presenter.ContentTemplate.FindName("ChoiceBox", presenter) as BasicRichTextBox;

            choiceBox.Selection.Select(choiceBox.Document.ContentEnd, choiceBox.Document.ContentEnd);
            
            choiceBox.Focus();
            RichTextBoxUtils.SetControlScale(choiceBox, choiceBox.RTBScale);
            choiceBox.ScrollToEnd();

        }

        private void AddEvent()
        {
            scrollViewer1.MouseLeave += canvas1_MouseLeave;
            scrollViewer1.MouseEnter += canvas1_MouseEnter;
            scrollViewer2.MouseLeave += InsetBlankBox_MouseLeave;
            scrollViewer2.MouseEnter += InsetBlankBox_MouseEnter;
        }
        private void canvas1_MouseEnter(object sender, MouseEventArgs e)
        {
            flag1 = true;
            flag2 = false;
        }

        private void canvas1_MouseLeave(object sender, MouseEventArgs e)
        {
            flag1 = false;
            flag2 = false;
        }
        private void InsetBlankBox_MouseLeave(object sender, MouseEventArgs e)
        {
            flag2 = false;
            flag1 = false;
        }
        private void InsetBlankBox_MouseEnter(object sender, MouseEventArgs e)
        {
            flag2 = true;
            flag1 = false;
        }

        #region 解决鼠标滚动问题
        bool flag1;//标志：canvas1被选择
        bool flag2;//标志：listbox1被选择
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {

            FillTestViewMoel vm = this.DataContext as FillTestViewMoel;
            if (interpretationGrid.Visibility == Visibility.Visible)
            {
                this.scrollViewer3.MyMouseWheel(e);
            }
            else
            {
                if (!vm.IsEditedMode)
                {
                    vm.CurrentTestResource = null;
                    this.scrollViewer1.MyMouseWheel(e);
                }
                else
                {
                    if (flag1)
                    {
                        this.scrollViewer1.MyMouseWheel(e);
                    }
                    else if (flag2)
                    {
                        this.scrollViewer2.MyMouseWheel(e);
                    }
                }
            }
            e.Handled = true;
        }

        #endregion
    }
}
