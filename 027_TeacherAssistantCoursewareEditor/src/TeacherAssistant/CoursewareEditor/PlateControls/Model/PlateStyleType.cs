namespace TeacherAssistant.CoursewareEditor.PlateControls.Model
{
    /// <summary>
    /// 版式类型
    /// </summary>
    public enum PlateStyleType
    {
        /// <summary>
        /// Numeric values are not in name order: PageStyle4 is 6, while PageStyle5 and PageStyle6
        /// are 4 and 5. Stored numbers map to these values, not to the name suffix.
        /// </summary>
        None = -1,
        PageStyle0 = 0,
        PageStyle1 = 1,
        PageStyle2 = 2,
        PageStyle3 = 3,
        PageStyle4 = 6,
        PageStyle5 = 4,
        PageStyle6 = 5,
        PageStyle7 = 7,
        // The same styles under the names the page-style menu uses (in the order of its images,
        // NoBackGround being the plain page) and the layout names of the plate factory (value - 1 is
        // the index in ThemePlateDefaultValue.TemplateTypeList).
        NoBackGround = PageStyle0,
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Fifth = 5,
        Sixth = 6,
        Seventh = 7,
        SubTitle = 1,
        TitleContent = 2,
        TitleWithImage = 3,
        ContentWithMedia = 4,
        ThreeImage = 5,
        TitleWithVideo = 6,
        TitleWithVideoAndContent = 7,
        // Page masters the editor sets on new pages and compares against; they name no template style.
        ContentLayout = 10,
        InstructionLayout = 11,
        主屏 = 12
    }
}
