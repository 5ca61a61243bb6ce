namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// Numeric values 0 to 8 identify each question type; keep existing values when adding new
    /// ones.
    /// </summary>
    public enum QuestionsType
    {
        None = 0,
        SingleChoice = 1,
        MultipleChoice = 2,
        Judgement = 3,
        FillBlanks = 4,
        LineItem = 5,
        ShortAnswer = 6,
        Matching = 7,
        Recorder = 8, // 视频录制
    }

    /// <summary>
    /// Each member's trailing comment describes that member. "Few" means 2 to 4 options and "More"
    /// means 5 to 8 options.
    /// </summary>
    public enum SingleChoiceDisplayMode
    {
        None = 0x0,
        OnlyTextWithFew = 0x1,
        // title: only text; options: only text; options: 2-4
        OnlyTextWithMore = 0x2,
        // title: only text; options: only text; options: 5-8
        TitleMediaWithFew = 0x3,
        // title: text or media; options: only text; options: 2-4
        TitleMediaWithMore = 0x4,
        // title: text or media; options: only text; options: 5-8
        OptionMediaWithFew = 0x5,
        // title: only text; options: text or media; options: 2-4
        OptionMediaWithMore = 0x6,
        // title: only text; options: text or media; options: 5-8
        BothMediaWithFew = 0x7,
        // title: text or media; options: text or media; options: 2-4
        BothMediaWithMore = 0x8
        // title: text or media; options: text or media; options: 5-8
    }

    /// <summary>
    /// Same layout scheme and numbering as SingleChoiceDisplayMode.
    /// </summary>
    public enum MultipleChoiceDisplayMode
    {
        None = 0x0,
        OnlyTextWithFew = 0x1,
        // title: only text; options: only text; options: 2-4
        OnlyTextWithMore = 0x2,
        // title: only text; options: only text; options: 5-8
        TitleMediaWithFew = 0x3,
        // title: text or media; options: only text; options: 2-4
        TitleMediaWithMore = 0x4,
        // title: text or media; options: only text; options: 5-8
        OptionMediaWithFew = 0x5,
        // title: only text; options: text or media; options: 2-4
        OptionMediaWithMore = 0x6,
        // title: only text; options: text or media; options: 5-8
        BothMediaWithFew = 0x7,
        // title: text or media; options: text or media; options: 2-4
        BothMediaWithMore = 0x8
        // title: text or media; options: text or media; options: 5-8
    }

    /// <summary>
    /// Each member's trailing comment describes that member.
    /// </summary>
    public enum JudgementDisplayMode
    {
        None = 0x0,
        TitleWithOnlyText = 0x1,
        // title: only text; options: only text
        TitleWithMultiMedia = 0x2
        // title: text or media; options: only text
    }

    public enum FillBlanksDisplayMode
    {
        None = 0x0,
        TitleWithOnlyText = 0x1,
        // title: only text; options: only text
        TitleWithMultiMedia = 0x2
        // title: text or media; options: only text
    }

    /// <summary>
    /// Values 1 to 8 are horizontal and 9 to 16 are the same layouts in vertical orientation, so
    /// vertical = horizontal + 8.
    /// </summary>
    public enum LineItemDisplayMode
    {
        None = 0x0,
        HTextToText =
            0x1,
        // left: single text; right: single text; orientation: horizontal
        HTextToMedia
        =
        0x2,
        // left: single text; right: single media; orientation: horizontal
        HMediaToText
        =
        0x3,
        // left: single media; right: single text; orientation: horizontal
        HMediaToMedia
        =
        0x4,
        // left: single media; right: single media; orientation: horizontal
        HTextToTextToText
        =
        0x5,
        // left: multiple text; right: multiple text; orientation: horizontal
        HTextToMediaToText
        =
        0x6,
        // left: multiple text; right: multiple media; orientation: horizontal
        HMediaToTextToMedia
        =
        0x7,
        // left: multiple media; right: multiple text; orientation: horizontal
        HMediaToMediaToMedia
        =
        0x8,
        // left: multiple media; right: multiple media; orientation: horizontal
        VTextToText =
            0x9,
        // left: single text; right: single text; orientation: vertical
        VTextToMedia
        =
        0xa,
        // left: single text; right: single media; orientation: vertical
        VMediaToText
        =
        0xb,
        // left: single media; right: single text; orientation: vertical
        VMediaToMedia
        =
        0xc,
        // left: single media; right: single media; orientation: vertical
        VTextToTextToText
        =
        0xd,
        // left: multiple text; right: multiple text; orientation: vertical
        VTextToMediaToText
        =
        0xe,
        // left: multiple text; right: multiple media; orientation: vertical
        VMediaToTextToMedia
        =
        0xf,
        // left: multiple media; right: multiple text; orientation: vertical
        VMediaToMediaToMedia
        =
        0x10
        // left: multiple media; right: multiple media; orientation: vertical
    }

    public enum LineItemOrientation
    {
        Horizontal = 0x0,
        Vertical = 0x1
    }

    /// <summary>
    /// Values start at 1; there is no member for 0.
    /// </summary>
    public enum ConnectorOrientation
    {
        ToLeft = 0x1,
        ToRight = 0x2,
        ToTop = 0x3,
        ToBottom = 0x4,
        LeftAndRight = 0x5,
        TopAndBottom = 0x6
    }
}
