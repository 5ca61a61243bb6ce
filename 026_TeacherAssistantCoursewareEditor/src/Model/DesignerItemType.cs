namespace TeacherAssistant.CoursewareEditor.Core.Model
{
    /// <summary>
    /// 用来标识交互元件类型
    /// </summary>
    public enum DesignerItemType
    {
        /// <summary>
        /// Default value for an item with no kind set.
        /// </summary>
        None,
        /// <summary>
        /// 文本
        /// </summary>
        TextEditor,
        /// <summary>
        /// 表格
        /// </summary>
        Table,
        /// <summary>
        /// 图片
        /// </summary>
        Image,
        /// <summary> 
        /// 视频
        /// </summary>
        Media,
        /// <summary>
        /// Flash
        /// </summary>
        Flash,
        /// <summary> 
        /// 实验
        /// </summary>
        NBExperiment,
        /// <summary>
        /// 音频
        /// </summary>
        Audio,
        /// <summary>
        /// 图形
        /// </summary>
        Shape,
        /// <summary>
        /// 线段
        /// </summary>
        Line,
        /// <summary>
        /// 其它
        /// </summary>
        Other,
        /// <summary>
        /// 测试题
        /// </summary>
        TestQuestion,
        /// <summary>
        /// 组合
        /// </summary>
        Group,
        /// <summary>
        /// 内容画板
        /// </summary>
        PlateContent,
        /// <summary>
        /// 图片画板
        /// </summary>
        PlateImage,
        /// <summary>
        /// 视频画板
        /// </summary>
        PlateMedia,
        /// <summary>
        /// 资源
        /// </summary>
        Resource,
        /// <summary>
        /// 读
        /// </summary>
        TextRead,
        /// <summary>
        /// 扩
        /// </summary>
        ExtendedRead,
        /// <summary>
        /// 名人名言
        /// </summary>
        CelebrityCard,
        /// <summary>
        /// Member values follow declaration order, so new kinds must be added only at the end.
        /// Inserting one in the middle would shift every later number and change the kind of any
        /// item saved by number.
        /// </summary>
        SubjectTool,
        ReferenceMaterials,
        /// <summary>
        /// 网络媒体
        /// </summary>
        NetMedia,
        /// <summary>
        /// 数学公式
        /// </summary>
        MathFomulor,
        /// <summary>
        /// 数学助手工具
        /// </summary>
        MathAssistantTool,
        /// <summary>
        /// Office文档
        /// </summary>
        Office,
        /// <summary>
        /// 动画出
        /// </summary>
        AnimationAppear,
        /// <summary>
        /// 动画强调
        /// </summary>
        AnimationStress,
        /// <summary>
        /// 动画退出
        /// </summary>
        AnimationDisappear,
        /// <summary>
        /// 动画翻页
        /// </summary>
        AnimationPage,
        /// <summary>
        /// PPT文档
        /// </summary>
        PPT,
        /// <summary>
        /// Pdf文档
        /// </summary>
        Pdf,
        /// <summary>
        /// 化学工具
        /// </summary>
        ChemistryTool,
        /// <summary>
        /// 物理工具
        /// </summary>
        PhysicalTool,
        /// <summary>
        /// 签名画板
        /// </summary>
        Gallery,
        /// <summary>
        /// 时间轴
        /// </summary>
        TimeAxis,
        /// <summary>
        /// 知识树
        /// </summary>
        KnowledgeTree,
        //正反面交互
        Flop,
        /// <summary>
        /// These kinds carry no doc comment; their names stand as given.
        /// </summary>
        Classification,
        //海词翻译
        HaiciTranslater,
        //Cef浏览器
        CefGlueBrowser,
        //原子结构元件
        AtomicStructureTool,
        //完型填空题
        ClozeTest,
        //连词成句题
        SortQuestion,
        //客观填空题
        ObjectiveFillTest,
        /// <summary>
        /// 倒计时
        /// </summary>
        Dial,
        /// <summary>
        /// 填空题
        /// </summary>
        FillTest,
        /// <summary>
        /// 拖曳填空题
        /// </summary>
        MakeSentence,
        // Further element kinds named by the editor parts (BasicElements, Comm, PropertyGrid, SaveAndLoad).
        Archive,
        AssistanceTools,
        AtomicStructure,
        AtomicStructureExt,
        AutoRollWord,
        BackgroundAudio,
        BackgroundVideo,
        BasicVideo,
        CalendarControl,
        CallResource,
        CanvasType,
        CheNode,
        ChemistrySubjectTool,
        ChineseAuthor,
        ChineseFamousPerson,
        ChineseReciteControl,
        ChineseText,
        ClassFeedback,
        ClassificationControl,
        CommonControl,
        CommonShape,
        CompleteTheSpace,
        ComponentControl,
        Content,
        Cursor,
        Default,
        Download,
        DragFillTest,
        EduAppControl,
        ElementBase,
        EnterAnimationButtonMain,
        Excel,
        ExprControl,
        File,
        FileControl,
        FileDisplayer,
        FilePlate,
        Files,
        FillTestTemplate,
        FlashDisplayer,
        Gif,
        GroupBG,
        HaiCiTool,
        IMAGE,
        ImagePlateControl,
        ImgPlate,
        KFResource,
        MaketSentence,
        Material,
        Math,
        MathControl,
        MathFormula,
        MediaElement,
        MediaPlayer,
        MotenessOfEssayControl,
        Movie,
        MoviePlateControl,
        MusicPlate,
        NONE,
        NetMeida,
        NetVideo,
        NetworkFlashRemoveFormView,
        NetworkTemp,
        Node,
        PPTPicture,
        PageAnimationSetStyleTemlate,
        PdfMaterial,
        PdfReader,
        Phy,
        PhyInvalidNode,
        PhyNode,
        PhysicsSubjectTool,
        Pic,
        Picture,
        Pictures,
        PlateWithContent,
        PlateWithImage,
        PlateWithPlayBack,
        QrMuicPlate,
        QuitAnimationButtonMain,
        RTB,
        RTBTextType,
        Radial,
        Rectangle,
        ReferenceMaterial,
        SampleQuestion,
        Screens,
        Sentence,
        ShapeLine,
        StressAnimationButtonMain,
        StringNone,
        Subject,
        Swf,
        TargetFillTest,
        TeachingTemplateElement,
        Temp,
        Text,
        TextBlock,
        TextPlate,
        TextPlateControl,
        Tool,
        TrHaiCi,
        Tudatu,
        Video,
        VideoDisplayer,
        WinFormMvieBox,
        Word,
        WordArt,
        YZJJM,
        accHelpBox,
        blackHiddenPlateControl,
        comment,
        font,
        graffitiControl,
        graphics,
        image,
        line,
        media,
        newFlow,
        page,
        pageAnimation,
        plateControl,
        polygon,
        smallTool,
        standardTextBox,
        textBox,
        textHelpBox,
        zwpAccHelpBox,
        /// <summary>
        /// 地图（生成缩略图时暂时移开）
        /// </summary>
        地图,
        /// <summary>
        /// 侧栏（带录音的专栏，生成缩略图时暂时移开）
        /// </summary>
        侧栏,
    }
}
