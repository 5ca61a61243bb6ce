// Stand-in for Microsoft.Office.Interop.PowerPoint (the PowerPoint primary interop assembly).
// PowerPoint is a host program: these are plain interfaces as in the real interop, only the members
// the code calls. Nothing here creates a PowerPoint; PowerPointInfo's CreateInstance by class id
// fails where no PowerPoint is registered, which the callers log as a failed import/export.
using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_PresentationCloseEventHandler(Presentation Pres);
    public delegate void EApplication_PresentationSaveEventHandler(Presentation Pres);
    public delegate void EApplication_WindowSelectionChangeEventHandler(Selection Sel);
    public delegate void EApplication_WindowDeactivateEventHandler(Presentation Pres, DocumentWindow Wn);

    public interface Application
    {
        Presentations Presentations { get; }
        string Version { get; }
        string Caption { get; set; }
        int HWND { get; }
        DocumentWindow ActiveWindow { get; }
        void Quit();
        event EApplication_PresentationCloseEventHandler PresentationClose;
        event EApplication_PresentationSaveEventHandler PresentationSave;
        event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;
        event EApplication_WindowDeactivateEventHandler WindowDeactivate;
    }

    public interface Presentations : IEnumerable
    {
        Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue);
        Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue);
    }

    public interface Presentation
    {
        Slides Slides { get; }
        PageSetup PageSetup { get; }
        MsoTriState Saved { get; set; }
        SlideShowSettings SlideShowSettings { get; }
        string FullName { get; }
        Application Application { get; }
        void Close();
        void Export(string Path, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0);
        void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed);
    }

    public interface SlideShowSettings
    {
        SlideShowWindow Run();
    }

    public interface SlideShowWindow
    {
        void Activate();
    }

    public interface PageSetup
    {
        float SlideWidth { get; set; }
        float SlideHeight { get; set; }
    }

    public interface Slides : IEnumerable
    {
        int Count { get; }
        Slide this[object Index] { get; }
        Slide Add(int Index, PpSlideLayout Layout);
    }

    public interface _Slide
    {
        Shapes Shapes { get; }
        int SlideIndex { get; }
        SlideShowTransition SlideShowTransition { get; }
        TimeLine TimeLine { get; }
        ShapeRange Background { get; }
        MsoTriState FollowMasterBackground { get; set; }
        void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0);
    }

    public interface Slide : _Slide
    {
    }

    public interface SlideShowTransition
    {
        PpEntryEffect EntryEffect { get; set; }
    }

    public interface ShapeRange
    {
        FillFormat Fill { get; }
    }

    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape this[object Index] { get; }
        Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height);
        Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1);
        Shape AddMediaObject2(string FileName, MsoTriState LinkToFile = MsoTriState.msoFalse, MsoTriState SaveWithDocument = MsoTriState.msoTrue, float Left = 0, float Top = 0, float Width = -1, float Height = -1);
        Shape AddLine(float BeginX, float BeginY, float EndX, float EndY);
        Shape AddOLEObject(float Left = 0, float Top = 0, float Width = -1, float Height = -1, string ClassName = "");
    }

    public interface GroupShapes : IEnumerable
    {
        int Count { get; }
    }

    public interface Shape
    {
        int Id { get; }
        MsoShapeType Type { get; }
        MsoAutoShapeType AutoShapeType { get; set; }
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        float Rotation { get; set; }
        int ZOrderPosition { get; }
        MsoTriState HorizontalFlip { get; }
        MsoTriState VerticalFlip { get; }
        MsoTriState LockAspectRatio { get; set; }
        MsoTriState HasTextFrame { get; }
        TextFrame TextFrame { get; }
        FillFormat Fill { get; }
        LineFormat Line { get; }
        ThreeDFormat ThreeD { get; }
        GroupShapes GroupItems { get; }
        LinkFormat LinkFormat { get; }
        Tags Tags { get; }
        Adjustments Adjustments { get; }
        AnimationSettings AnimationSettings { get; }
        ActionSettings ActionSettings { get; }
        OLEFormat OLEFormat { get; }
        void Delete();
        void Export(string PathName, PpShapeFormat Filter, int ScaleWidth = 0, int ScaleHeight = 0, PpExportMode ExportMode = PpExportMode.ppRelativeToSlide);
    }

    public interface ColorFormat
    {
        int RGB { get; set; }
    }

    public interface FillFormat
    {
        MsoFillType Type { get; }
        MsoTriState Visible { get; set; }
        float Transparency { get; set; }
        ColorFormat ForeColor { get; }
        ColorFormat BackColor { get; }
        void UserPicture(string PictureFile);
    }

    public interface LineFormat
    {
        MsoTriState Visible { get; set; }
        float Transparency { get; set; }
        float Weight { get; set; }
        ColorFormat ForeColor { get; }
        MsoLineDashStyle DashStyle { get; set; }
        MsoArrowheadStyle BeginArrowheadStyle { get; set; }
        MsoArrowheadStyle EndArrowheadStyle { get; set; }
    }

    public interface ThreeDFormat
    {
        float RotationX { get; set; }
        float RotationY { get; set; }
        float RotationZ { get; set; }
    }

    public interface LinkFormat
    {
        string SourceFullName { get; set; }
    }

    public interface Tags
    {
        string this[string Name] { get; }
        void Add(string Name, string Value);
    }

    public interface Adjustments
    {
        int Count { get; }
        float this[int Index] { get; set; }
    }

    public interface OLEFormat
    {
        object Object { get; }
    }

    public interface AnimationSettings
    {
        PlaySettings PlaySettings { get; }
    }

    public interface PlaySettings
    {
        MsoTriState PlayOnEntry { get; set; }
        MsoTriState PauseAnimation { get; set; }
        MsoTriState LoopUntilStopped { get; set; }
        int StopAfterSlides { get; set; }
    }

    public interface ActionSettings
    {
        ActionSetting this[PpMouseActivation Index] { get; }
    }

    public interface ActionSetting
    {
        Hyperlink Hyperlink { get; }
    }

    public interface Hyperlink
    {
        string Address { get; set; }
        string SubAddress { get; set; }
    }

    public interface TextFrame
    {
        MsoTextOrientation Orientation { get; set; }
        MsoTriState HasText { get; }
        PpAutoSize AutoSize { get; set; }
        MsoVerticalAnchor VerticalAnchor { get; set; }
        TextRange TextRange { get; }
        void DeleteText();
    }

    public interface TextRange : IEnumerable
    {
        string Text { get; set; }
        int Count { get; }
        int Start { get; }
        int Length { get; }
        float BoundLeft { get; }
        float BoundTop { get; }
        float BoundWidth { get; }
        float BoundHeight { get; }
        Font Font { get; }
        MsoLanguageID LanguageID { get; set; }
        ParagraphFormat ParagraphFormat { get; }
        ActionSettings ActionSettings { get; }
        TextRange Paragraphs(int Start = -1, int Length = -1);
        TextRange Lines(int Start = -1, int Length = -1);
        TextRange Runs(int Start = -1, int Length = -1);
        TextRange Find(string FindWhat, int After = 0, MsoTriState MatchCase = MsoTriState.msoFalse, MsoTriState WholeWords = MsoTriState.msoFalse);
    }

    public interface Font
    {
        MsoTriState Bold { get; set; }
        MsoTriState Italic { get; set; }
        MsoTriState Underline { get; set; }
        MsoTriState Subscript { get; set; }
        MsoTriState Superscript { get; set; }
        float Size { get; set; }
        string NameAscii { get; set; }
        string NameFarEast { get; set; }
        ColorFormat Color { get; }
    }

    public interface ParagraphFormat
    {
        PpParagraphAlignment Alignment { get; set; }
        BulletFormat Bullet { get; }
    }

    public interface BulletFormat
    {
        PpBulletType Type { get; set; }
    }

    public interface TimeLine
    {
        Sequence MainSequence { get; }
    }

    public interface Sequence : IEnumerable
    {
        Effect AddEffect(Shape Shape, MsoAnimEffect effectId, MsoAnimateByLevel Level = MsoAnimateByLevel.msoAnimateLevelNone, MsoAnimTriggerType trigger = MsoAnimTriggerType.msoAnimTriggerOnPageClick, int Index = -1);
    }

    public interface Effect
    {
        int Index { get; }
        Shape Shape { get; set; }
        MsoAnimEffect EffectType { get; set; }
        MsoTriState Exit { get; set; }
        EffectParameters EffectParameters { get; }
        Timing Timing { get; }
    }

    public interface EffectParameters
    {
        MsoAnimDirection Direction { get; set; }
    }

    public interface Timing
    {
        float Duration { get; set; }
        MsoAnimTriggerType TriggerType { get; set; }
    }

    public interface Selection
    {
    }

    public interface DocumentWindow
    {
        int HWND { get; }
    }
}
