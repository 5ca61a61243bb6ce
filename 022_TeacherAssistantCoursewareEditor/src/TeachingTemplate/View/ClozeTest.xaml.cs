/*
 * A WPF control for a cloze question, meaning a passage with inline choice blanks, driven by a
 * ClozeTestViewModel that it is given or creates, and to which it hands its question and analysis
 * rich text boxes. The static Loads rebuilds the control from XML: for every InlineUIContainer in
 * the title document, in document order, it creates a ClozeTestControl and pairs it with the
 * resource at the same index. It then sets the edit or play state. Clicks in the question text
 * find the blank under the pointer by visual hit testing and select it through the view model.
 * Undo and redo re-register blanks that come back into the text. Save writes either the stored XML
 * or a fresh serialization with the inline controls stripped, and the remaining members stop and
 * release media and react to loading, deletion and page switches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using System.Xml;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    public partial class ClozeTest : UserControl,IGetResourceXml,IElementControl, IQuestionsMedia,IPlayStop,IDeleteRelease
    {
        /// <summary>
        /// Holds the media controls collected through AddMedia; StopAllMedia and ClearMediaList
        /// walk it. The MediaList setter can replace it, even with null, which the media methods
        /// check for.
        /// </summary>
        private List<UserControl> mediaList = new List<UserControl>();


        /// <summary>
        /// The view model is the DataContext before InitializeComponent runs. The named boxes exist
        /// only after that call, so they are handed to the model afterwards.
        /// </summary>
        public ClozeTest()
        {
            var viewModel = new ClozeTestViewModel();
            this.DataContext = viewModel;
            InitializeComponent();
            viewModel.AnalyseBox = ClozeAnalyseBox;
            viewModel.FillTestBox = ClozeTestBox;
        }

        /// <summary>
        /// Used by Loads with a deserialized model; it wires the boxes the same way as the
        /// parameterless constructor.
        /// </summary>
        public ClozeTest(ClozeTestViewModel clozeVm)
        {
            this.DataContext = clozeVm;
            InitializeComponent();
            clozeVm.AnalyseBox = ClozeAnalyseBox;
            clozeVm.FillTestBox = ClozeTestBox;
        }

        /// <summary>
        /// First clears every blank's IsSelected, so the hit test can mark at most the one blank
        /// under the pointer. ChoiceIndex then comes from that blank's position in ClozeTestControl
        /// and is used to index ClozeTestResource, so both lists must stay parallel. Example: if
        /// the third control is hit, ChoiceIndex becomes 2 and
        /// ClozeTestResource[2].SelectChoiceCommand(2) runs.
        /// </summary>
        private void ClozeTestBox_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var viewModel = this.DataContext as ClozeTestViewModel;
            if (viewModel != null && viewModel.ClozeTestControl != null)
            {
                viewModel.ClozeTestControl.ForEach(item => item.IsSelected = false);
            }
            Point p = e.GetPosition(ClozeTestBox);
            var param = new PointHitTestParameters(p);
            // HitTestFilter does the selecting as the visual tree is walked. HitTestCallback only
            // decides when to stop collecting results.
            VisualTreeHelper.HitTest(ClozeTestBox, HitTestFilter, HitTestCallback, param);
            if (viewModel != null && viewModel.ClozeTestControl != null)
            {
                var selectList =  viewModel.ClozeTestControl.Where(item => item.IsSelected).ToList();
                if (selectList.Count > 0)
                {
                    viewModel.ChoiceIndex = viewModel.ClozeTestControl.IndexOf(selectList[0]);
                    if (viewModel.ClozeTestResource[viewModel.ChoiceIndex].SelectChoiceCommand != null)
                    {
                        viewModel.ClozeTestResource[viewModel.ChoiceIndex].SelectChoiceCommand(viewModel.ChoiceIndex);
                    }
                }
            }
        }
        /// <summary>
        /// Reached only for visuals the filter let through. Hitting a ClozeTestControl directly
        /// ends the test.
        /// </summary>
        private static HitTestResultBehavior HitTestCallback(HitTestResult result)
        {
            if (result.VisualHit is ClozeTestControl)
            {
                return HitTestResultBehavior.Stop;
            }
            else
            {
                return HitTestResultBehavior.Continue;
            }
        }

        /// <summary>
        /// Matches on the runtime type name, so only an exact ClozeTestControl qualifies and
        /// subclasses fall to the default branch. Returning Stop on a match ends the whole hit test
        /// at that control.
        /// </summary>
        private static HitTestFilterBehavior HitTestFilter(System.Windows.DependencyObject o)
        {
            var type = o.GetType();
            switch (type.Name)
            {
                case "ClozeTestControl":
                    
                    if (o is ClozeTestControl)
                    {
                        var clozeControl = o as ClozeTestControl;
                        var controlVm = clozeControl.DataContext as ClozeTestControlViewModel;
                        // The control's own view model is asked to select its choice even in Edit
                        // state. Only the IsSelected flag, which the click handler reads, is
                        // withheld in Edit.
                        if (controlVm != null) controlVm.SelectChoiceCommand(controlVm.ChoiceIndex);
                        if (controlVm.ClozeIndexState!= TeachingTemplateEnum.GalleryState.Edit)
                        {
                            clozeControl.IsSelected = true;
                        }
                    }
                    return HitTestFilterBehavior.Stop;
                default:
                    return HitTestFilterBehavior.Continue;
            }
        }

        /// <summary>
        /// When not in edited mode and the model still carries its XML, that XML is returned
        /// unchanged, so a control that was only viewed saves exactly what it was loaded from.
        /// </summary>
        public XElement Save(XElement rawitem)
        {
            ClozeTestViewModel vm = this.DataContext as ClozeTestViewModel;
            if (!vm.IsEditedMode)
            {
                if (!string.IsNullOrEmpty(vm.XML))
                {
                    return XDocument.Parse(vm.XML).Root;
                }
            }
          // The question text is serialized from a stripped copy so that the embedded controls are
          // not written, while the analysis box is serialized as it stands.
          var document = ClearInlineUI();
            vm.ClozeTestDocumentString = ImageContentViewModel.SaveFlowDocument(document);
            vm.AnalyseDocumentString = ImageContentViewModel.SaveFlowDocument(ClozeAnalyseBox.Document);
            return XDocument.Parse(vm.SerializeToXml()).Root;
        }
        /// <summary>
        /// Round-trips the live document through XamlWriter and XamlReader to get a separate copy.
        /// Detaching children therefore never touches the box on screen. Only the first ListItem of
        /// each top-level List is scanned, matching the walk in Loads.
        /// </summary>
        private FlowDocument ClearInlineUI()
        {
           var newDoc= XamlReader.Parse(XamlWriter.Save(ClozeTestBox.Document)) as FlowDocument;
           for (int i = 0; i < newDoc.Blocks.Count; i++)
           {
               var block = newDoc.Blocks.ToList()[i];
               if (block is List)
               {
                   var list = block as List;
                   var Blocks = list.ListItems.FirstListItem.Blocks;
                   for (int j = 0; j < Blocks.Count; j++)
                   {
                       var para = Blocks.ToList()[j] as Paragraph;
                       if (para != null)
                       {
                           var inlines = para.Inlines;
                           for (int m = 0; m < inlines.Count; m++)
                           {
                               if (inlines.ToList()[m] is InlineUIContainer)
                               {
                                   var containers = (inlines.ToList()[m] as InlineUIContainer);
                                   // The container is kept and only its child is dropped. The
                                   // container still marks the blank's position when the document
                                   // is loaded again.
                                   containers.Child = null;
                               }
                           }
                       }
                   }
               }
               else
               {
                   var para = block as Paragraph;
                   if (para != null)
                   {   
                        var inlines = para.Inlines;
                        for (int m = 0; m < inlines.Count; m++)
                        {
                            var p = inlines.ToList()[m];
                            if (p is InlineUIContainer)
                            {
                                var containers = p as InlineUIContainer;
                                containers.Child = null;
                            }
                        }
                   }
               }
           }
           return newDoc;
        }
        /// <summary>
        /// Ignores both arguments and returns a new empty control; the real rebuilding is done by
        /// the static Loads.
        /// </summary>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
           return new ClozeTest();
        }
        /// <summary>
        /// Deserializes the model from the element, builds the control, restores the question and
        /// analysis documents, and attaches one ClozeTestControl per inline container. It then puts
        /// the blanks into preview/edit or play state according to isEdited.
        /// </summary>
        public static IElementControl Loads(XElement item, Courseware course, bool isEdited = false)
        {
            ClozeTestViewModel vm = ClozeTestViewModel.DeserializeDataContractFromXml(item.ToString());
            // IsEditedMode is set to the inverse of the isEdited argument, and Save and the Tab
            // handler test it that way.
            vm.IsEditedMode = !isEdited;
            vm.Course = course;
            var testQuestions = new ClozeTest(vm);
            var contentBox = testQuestions.FindName("ClozeTestBox") as BasicRichTextBox;
            var analyseBox = testQuestions.FindName("ClozeAnalyseBox") as BasicRichTextBox;
            var list = testQuestions.FindName("InsetChoicBox") as ListBox;
            if (isEdited)
            {
                // In the isEdited case the first blank is always the active one, whatever index
                // was saved.
                vm.ChoiceIndex = 0;
            }
            // Scrolling happens only when the choice list exists and there is at least one
            // resource to show.
            if (list != null && vm.ClozeTestResource.Count > 0)
            {
                vm.ScrollIntoViewByIndex(vm.ChoiceIndex);
            }

            if (contentBox != null)
            {
                var docStr = item.Element("ClozeTestDocumentString");
                // If the stored XAML does not load as a MyFlowDocument, the model keeps the
                // TitleDocument it already had.
                if (docStr != null) vm.TitleDocument = Common.XamlContentReader.Load(docStr.Value) as MyFlowDocument ?? vm.TitleDocument;
            }
            // A fresh list, so ClozeTestControl ends with exactly the controls attached below, in
            // document order.
            vm.ClozeTestControl = new List<ClozeTestControl>();
            for (int i = 0; i < vm.TitleDocument.Blocks.Count; i++)
            {
                var block = vm.TitleDocument.Blocks.ToList()[i];
                if (block is List)
                {
                    var list1 = block as List;
                    var blocks = list1.ListItems.FirstListItem.Blocks;
                    for (int j = 0; j < blocks.Count; j++)
                    {
                        var para = blocks.ToList()[j] as Paragraph;
                        if (para != null)
                        {
                            var inlines = para.Inlines;
                            for (int m = 0; m < inlines.Count; m++)
                            {
                                if (inlines.ToList()[m] is InlineUIContainer)
                                {
                                    var containers = (inlines.ToList()[m] as InlineUIContainer);
                                    // The n-th container found here is paired with
                                    // ClozeTestResource[n]. The resource list must therefore hold
                                    // at least as many entries as the document has containers.
                                    LoadInlineUiContainer(containers, vm);
                                }
                            }
                        }
                    }
                }
                else
                {
                    var para = block as Paragraph;
                    if (para != null)
                    {
                        var inlines = para.Inlines;
                        for (int m = 0; m < inlines.Count; m++)
                        {
                            if (inlines.ToList()[m] is InlineUIContainer)
                            {
                                var containers = (inlines.ToList()[m] as InlineUIContainer);
                                LoadInlineUiContainer(containers, vm);
                            }
                        }
                    }

                }

            }
            if (analyseBox != null)
            {
                // An empty string leaves the analysis box with its default document, and a parse
                // that yields null does too.
                if (vm.AnalyseDocumentString != "")
                {
                    analyseBox.Document = Common.XamlContentReader.ParseFlowDocument(vm.AnalyseDocumentString) ?? analyseBox.Document;
                }
            }
            if (isEdited)
            {
                // The whole question and every blank are put into Preview state together.
                vm.ClozeState = TeachingTemplateEnum.GalleryState.Preview;
                vm.ClozeTestResource.ToList().ForEach(items => items.ClozeIndexState = TeachingTemplateEnum.GalleryState.Preview);

                vm.ClozeTestMode = DisplayMode.Edit;
                foreach (var resource in vm.ClozeTestResource)
                {
                    foreach (var che in resource.ClozeControlResource)
                    {
                        che.Course = course;
                        // Answer selections are cleared in this case, so saved picks are not
                        // shown. The play branch keeps them.
                        che.IsSelectAnswer = false;
                    }
                }
            }
            else
            {
                vm.ClozeTestMode = DisplayMode.Play;
                foreach (var resource in vm.ClozeTestResource)
                {
                    foreach (var che in resource.ClozeControlResource)
                    {
                        che.Course = course;
                    }
                }
            }

            return testQuestions;
        }

        /// <summary>
        /// Because the new control is added just before IndexOf, index is the list's last position,
        /// so the control takes the resource with the same ordinal. The handler is removed before
        /// it is added, which keeps a container that is loaded twice from carrying two Unloaded
        /// handlers. Both maps are filled so that undo can later find the control from its
        /// container and the resource from the control's id.
        /// </summary>
        private static void LoadInlineUiContainer(InlineUIContainer container,ClozeTestViewModel clozeVm)
        {
            var userControl = new ClozeTestControl();
            clozeVm.ClozeTestControl.Add(userControl);
            var index = clozeVm.ClozeTestControl.IndexOf(userControl);
            container.Unloaded -= clozeVm.inlineUiContainer_Unloaded;
            container.Unloaded += clozeVm.inlineUiContainer_Unloaded;
            clozeVm.ClozeTestResource[index].SelectChoiceCommand = clozeVm.SelectChoice;
            userControl.DataContext = clozeVm.ClozeTestResource[index];
            userControl.ClozeControlId = clozeVm.ClozeTestResource[index].ClozeControlId;
            container.Child = userControl;
            clozeVm.ClozeTestInlineContainer.Add(container, userControl);
            clozeVm.ClozeTestControlContainer.Add(userControl.ClozeControlId, clozeVm.ClozeTestResource[index]);
        }

        public string ResourceName
        {
            get { return "TestQuestions"; }
        }
        /// <summary>
        /// Returns at most one entry: the media file name under a TestQuestions folder. A model
        /// with no Media gives an empty list.
        /// </summary>
        List<string> IGetResourceXml.GetResourceXml()
        {
            var interactionMedia = new List<string>();

            if ((this.DataContext is ClozeTestViewModel))
            {
                    ClozeTestViewModel vm = this.DataContext as ClozeTestViewModel;
                    if (!string.IsNullOrEmpty(vm.Media))
                    {
                        interactionMedia.Add(@"TestQuestions\" + Path.GetFileName(vm.Media));
                    }
              
            }
            return interactionMedia;
        }

        /// <summary>
        /// Only undo and redo are handled; ordinary typing does not rebuild anything. Unlike Loads,
        /// every ListItem of a List is walked here. sumIndex counts blanks restored so far and is
        /// carried through the whole document.
        /// </summary>
        private void ClozeTestBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.UndoAction.Equals(UndoAction.Undo) || e.UndoAction.Equals(UndoAction.Redo))
            {
                var clozeVm = this.DataContext as ClozeTestViewModel;
                var basicBox = sender as BasicRichTextBox;
                if (basicBox != null && clozeVm != null)
                {
                    basicBox.Document.ContentStart.GetOffsetToPosition(basicBox.CaretPosition);
                    int sumIndex = 0;
                    for (int i = 0; i < basicBox.Document.Blocks.Count; i++)
                    {
                        var block = basicBox.Document.Blocks.ToList()[i];
                        if (block is List)
                        {
                            var list = block as List;
                            foreach (var item in list.ListItems)
                            {
                                foreach (var innerItem in item.Blocks)
                                {
                                    var para = innerItem as Paragraph;
                                    if (para != null)
                                    {
                                        foreach (var inline in para.Inlines)
                                        {
                                            var container = inline as InlineUIContainer;
                                            // Inlines that are not containers arrive as null and
                                            // pass through with sumIndex unchanged.
                                            sumIndex = RefreashClozeControlViewModel(container, clozeVm, sumIndex);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var para = block as Paragraph;
                            if (para != null)
                            {
                                foreach (var inline in para.Inlines)
                                {
                                    var container = inline as InlineUIContainer;
                                    sumIndex = RefreashClozeControlViewModel(container, clozeVm, sumIndex);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on a blank whose id is still in ClozeTestControlContainer while neither its
        /// control nor its resource is in the live lists, which is the case of a blank brought back
        /// by undo. It returns baseIndex plus one when a blank is restored, and the same value
        /// otherwise.
        /// </summary>
        private int RefreashClozeControlViewModel(InlineUIContainer inlineObj,ClozeTestViewModel clozeTestVm,int baseIndex)
        {
            if (inlineObj != null && inlineObj.Child != null && inlineObj.Child is ClozeTestControl)
            {
                var ctrl = inlineObj.Child as ClozeTestControl;
                ClozeTestControlViewModel resourceVm;
                if (clozeTestVm.ClozeTestControlContainer.TryGetValue(ctrl.ClozeControlId, out resourceVm))
                {
                    if (resourceVm != null && !clozeTestVm.ClozeTestControl.Contains(ctrl)
                        && !clozeTestVm.ClozeTestResource.Contains(resourceVm))
                    {
                        ctrl.DataContext = resourceVm;
                        RefreashClozeControlBinding(ctrl, resourceVm);
                        inlineObj.Unloaded += clozeTestVm.inlineUiContainer_Unloaded;
                        // The slot is the blank's saved ChoiceIndex shifted by blanks already
                        // restored in this pass. Example: ChoiceIndex 2 with baseIndex 1 targets
                        // slot 3; with 3 controls present that appends, and with 5 it inserts at
                        // 3.
                        if (resourceVm.ChoiceIndex + baseIndex >= clozeTestVm.ClozeTestControl.Count)
                        {
                            clozeTestVm.ClozeTestControl.Add(ctrl);
                            clozeTestVm.ClozeTestResource.Add(resourceVm);
                        }
                        else
                        {
                            clozeTestVm.ClozeTestControl.Insert(resourceVm.ChoiceIndex+baseIndex, ctrl);
                            clozeTestVm.ClozeTestResource.Insert(resourceVm.ChoiceIndex+baseIndex, resourceVm);

                        }
                        // Renumbering starts at the saved ChoiceIndex, not at the slot used above,
                        // and rewrites every later resource's ChoiceIndex to its list position.
                        for (int i = resourceVm.ChoiceIndex; i < clozeTestVm.ClozeTestResource.Count; i++)
                        {
                            clozeTestVm.ClozeTestResource[i].ChoiceIndex = i;
                        }
                        // The maps are guarded with ContainsKey because the entries may have
                        // survived from before the blank was removed.
                        if (!clozeTestVm.ClozeTestInlineContainer.ContainsKey(inlineObj))
                        {
                            clozeTestVm.ClozeTestInlineContainer.Add(inlineObj, ctrl);
                        }
                        if (!clozeTestVm.ClozeTestControlContainer.ContainsKey(ctrl.ClozeControlId))
                        {
                            clozeTestVm.ClozeTestControlContainer.Add(ctrl.ClozeControlId, resourceVm);
                        }
                        // The count is refreshed from the resource list, so it includes the
                        // restored blank.
                        clozeTestVm.ClozeTestCount = clozeTestVm.ClozeTestResource.Count;
                        baseIndex++;
                    }
                }
            }
            return baseIndex;
        }

        /// <summary>
        /// Recreates the bindings by position inside the control's visual content. Grid child 0 is
        /// a Border holding a StackPanel whose first child is the TextBlock, and children 1 and 2
        /// are the right and wrong images. Reordering that layout would bind the wrong elements.
        /// </summary>
        private void RefreashClozeControlBinding(ClozeTestControl control, ClozeTestControlViewModel controlVm)
        {
            var grid = control.Content as Grid;
            if (grid != null)
            {
                var border = (grid.Children[0] as Border);
                if (border != null)
                {
                    var panel = border.Child as StackPanel;
                    var block = panel.Children[0] as TextBlock;
                    var imageRight = grid.Children[1] as Image;
                    var imageWrong = grid.Children[2] as Image;

                    var backColorBinding = new Binding
                    {
                        Path = new PropertyPath("SelectBackColor"),
                        Source = controlVm
                    };
                    // Background and border brush follow the resource's selection colours.
                    BindingOperations.SetBinding(control, System.Windows.Controls.Control.BackgroundProperty, backColorBinding);

                    var borderColorBinding = new Binding
                    {
                        Path = new PropertyPath("SelectBorderColor"),
                        Source = controlVm
                    };
                    BindingOperations.SetBinding(control, System.Windows.Controls.Control.BorderBrushProperty, borderColorBinding);
                    if (block != null)
                    {
                        var textBinding = new Binding
                        {
                            Path = new PropertyPath("ChoiceText"),
                            Source = controlVm
                        };
                        BindingOperations.SetBinding(block, TextBlock.TextProperty, textBinding);
                    }
                    if (imageRight != null)
                    {
                        var rightBinding = new Binding
                        {
                            Path = new PropertyPath("IsRightVisibility"),
                            Source = controlVm
                        };
                        BindingOperations.SetBinding(imageRight, Image.VisibilityProperty, rightBinding);
                    }
                    if (imageWrong != null)
                    {
                        var wrongBinding = new Binding
                        {
                            Path = new PropertyPath("IsWrongVisibility"),
                            Source = controlVm
                        };
                        BindingOperations.SetBinding(imageWrong, Image.VisibilityProperty, wrongBinding);
                    }
                }
            }
        }

        #region IQuestionsMedia 接口实现
        public List<UserControl> MediaList
        {
            get
            {
                return this.mediaList;
            }
            set
            {
                this.mediaList = value;
            }
        }

        /// <summary>
        /// A null MediaList makes this do nothing.
        /// </summary>
        public void AddMedia(UserControl media)
        {
            if (MediaList == null)
            {
                return;
            }
            MediaList.Add(media);
        }

        /// <summary>
        /// Looks inside each media control's root Grid for ContentControls that host a
        /// VideoDisplayer, and stops only those whose status is Playing. Other media types are
        /// skipped.
        /// </summary>
        public void StopAllMedia()
        {
            if (MediaList == null)
            {
                return;
            }
            foreach (UserControl media in MediaList)
            {
                if (media == null)
                {
                    continue;
                }
                var grid = media.Content as Grid;
                foreach (var child in grid.Children)
                {
                    if (child == null)
                    {
                        continue;
                    }
                   
                    if (!(child is ContentControl))
                    {
                        continue;
                    }
                    var control = child as ContentControl;
                    if (!(control.Content is VideoDisplayer))
                    {
                        continue;
                    }
                    var video = control.Content as VideoDisplayer;
                    if (video.playerStatus == PlayerStatus.Playing)
                    {
                        video.wmStop();
                    }
                }
            }

        }

        /// <summary>
        /// Audio and video controls release their resources before the list is emptied; other
        /// controls are dropped from the list only.
        /// </summary>
        public void ClearMediaList()
        {
            foreach (var item in MediaList)
            {
                if (item is TestQuestions.View.Controls.AudioControl)
                {
                    ((item as TestQuestions.View.Controls.AudioControl)).ReleaseObject();
                }
                if (item is TestQuestions.View.Controls.VideoControl)
                {
                    ((item as TestQuestions.View.Controls.VideoControl)).ReleaseObject();
                }
            }
            MediaList.Clear();
        }
        #endregion

        /// <summary>
        /// Every load clears IsSwitchPage. The IsLoaded flag lets the one-time setup, checking for
        /// an interpretation and selecting the first blank, run once per model even when the
        /// control is loaded again.
        /// </summary>
        private void Root_Loaded(object sender, RoutedEventArgs e)
        {
            var clozeVm = this.DataContext as ClozeTestViewModel;
            if (clozeVm != null)
            {
                clozeVm.IsSwitchPage = false;
            }
            if (clozeVm != null && !clozeVm.IsLoaded)
            {
                clozeVm.IsLoaded = true;
                clozeVm.CheckHasInterpretation();
                clozeVm.SelectFirstControl();
            }

            var item = this.Parent as DesignerItem;
            // Unsubscribing first keeps repeated loads from attaching the deletion handler more
            // than once.
            item.Deleted -= item_Deleted;
            item.Deleted += item_Deleted;
        }

        /// <summary>
        /// Deleting the hosting designer item marks the model as leaving the page, the same flag
        /// StopAtPlayMode sets.
        /// </summary>
        void item_Deleted(object sender, EventArgs e)
        {
            var clozeVm = this.DataContext as ClozeTestViewModel;
            if (clozeVm != null)
            {
                clozeVm.IsSwitchPage = true;
            }
        }

        /// <summary>
        /// Stops playing video and then flags the page switch on the model.
        /// </summary>
        public void StopAtPlayMode()
        {
            StopAllMedia();
            var clozeVm = this.DataContext as ClozeTestViewModel;
            if (clozeVm != null)
            {
                clozeVm.IsSwitchPage = true;
            }
        }

        public bool CanDelete
        {
            get { return true; }
        }

        /// <summary>
        /// In the mode where IsEditedMode is false, Tab moves to the next blank through the choice
        /// list and is marked handled, so keyboard focus does not move. Otherwise Tab is left
        /// alone.
        /// </summary>
        private void Root_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                var viewModel = this.DataContext as ClozeTestViewModel;

                if (viewModel != null && !viewModel.IsEditedMode)
                {
                    viewModel.NextChoiceCommand(new object[] { InsetChoicBox });
                    e.Handled = true;
                }
            }
        }

        private void ExampleButton_Click(object sender, RoutedEventArgs e)
        {
            this.ShowEx.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Wheel input goes to scrollViewer2 while the interpretation grid is visible and to
        /// scrollViewer1 otherwise. Marking it handled keeps any other element from also scrolling.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e) {
            if (this.interpretationGrid.Visibility == Visibility.Visible)
            {
                scrollViewer2.MyMouseWheel(e);
            } else {
                scrollViewer1.MyMouseWheel(e);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Stops video, drops the references to both text boxes, lets the model clear itself and
        /// then forces a garbage collection. The control is not expected to be used afterwards.
        /// </summary>
        public void ReleaseObject()
        {
            StopAllMedia();
            ClozeTestBox = null;
            ClozeAnalyseBox = null;
            var clozeVm = this.DataContext as ClozeTestViewModel;

            clozeVm.Clear();
            clozeVm = null;
            GC.Collect();
        }
    }

}
