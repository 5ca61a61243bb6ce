// Stand-in for Microsoft.Office.Interop.PowerPoint: the PowerPoint interop enums the code uses.
// Only the members called; numbers follow the real type library where known.
namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpMouseActivation { ppMouseClick = 1, ppMouseOver = 2 }

    public enum PpExportMode { ppRelativeToSlide = 1 }

    public enum PpAutoSize { ppAutoSizeNone = 0, ppAutoSizeShapeToFitText = 1 }

    public enum PpShapeFormat { ppShapeFormatPNG = 2 }

    public enum PpSlideLayout { ppLayoutBlank = 12 }

    public enum PpBulletType { ppBulletMixed = -2, ppBulletNone = 0, ppBulletUnnumbered = 1, ppBulletNumbered = 2, ppBulletPicture = 3 }

    public enum PpParagraphAlignment { ppAlignLeft = 1, ppAlignCenter = 2, ppAlignRight = 3, ppAlignJustify = 4 }

    public enum PpEntryEffect { ppEffectNone = 0, ppEffectFadeSmoothly = 3849, ppEffectPushUp = 3852, ppEffectWarpIn = 3926 }

    public enum PpSaveAsFileType { ppSaveAsDefault = 11, ppSaveAsPDF = 32, ppSaveAsXPS = 33 }

    public enum MsoAnimTriggerType { msoAnimTriggerOnPageClick = 1, msoAnimTriggerWithPrevious = 2, msoAnimTriggerAfterPrevious = 3 }

    public enum MsoAnimateByLevel { msoAnimateLevelNone = 0 }

    public enum MsoAnimDirection
    {
        msoAnimDirectionNone = 0, msoAnimDirectionUp = 1, msoAnimDirectionRight = 2, msoAnimDirectionDown = 3,
        msoAnimDirectionLeft = 4, msoAnimDirectionUpLeft = 6, msoAnimDirectionUpRight = 7, msoAnimDirectionDownRight = 8,
        msoAnimDirectionDownLeft = 9, msoAnimDirectionHorizontal = 16, msoAnimDirectionVertical = 17, msoAnimDirectionIn = 19,
        msoAnimDirectionOut = 20, msoAnimDirectionClockwise = 21, msoAnimDirectionCounterclockwise = 22,
        msoAnimDirectionHorizontalIn = 23, msoAnimDirectionHorizontalOut = 24, msoAnimDirectionVerticalIn = 25,
        msoAnimDirectionVerticalOut = 26
    }

    public enum MsoAnimEffect
    {
        msoAnimEffectCustom = 0, msoAnimEffectAppear = 1, msoAnimEffectFly = 2, msoAnimEffectBlinds = 3,
        msoAnimEffectCircle = 6, msoAnimEffectFade = 10, msoAnimEffectRandomBars = 14, msoAnimEffectSplit = 16,
        msoAnimEffectSwivel = 19, msoAnimEffectWheel = 21, msoAnimEffectWipe = 22, msoAnimEffectZoom = 23,
        msoAnimEffectBounce = 26, msoAnimEffectCredits = 28, msoAnimEffectGrowAndTurn = 31, msoAnimEffectRiseUp = 37,
        msoAnimEffectAscend = 39, msoAnimEffectFadedSwivel = 45, msoAnimEffectDescend = 47, msoAnimEffectFadedZoom = 53,
        msoAnimEffectChangeFillColor = 54, msoAnimEffectChangeFontColor = 56, msoAnimEffectChangeLineColor = 57,
        msoAnimEffectGrowShrink = 59, msoAnimEffectSpin = 61, msoAnimEffectTransparency = 62, msoAnimEffectBoldFlash = 63,
        msoAnimEffectBrushOnColor = 66, msoAnimEffectColorBlend = 67, msoAnimEffectComplementaryColor = 68,
        msoAnimEffectDarken = 72, msoAnimEffectDesaturate = 73, msoAnimEffectFlashBulb = 74, msoAnimEffectFlicker = 75,
        msoAnimEffectLighten = 76, msoAnimEffectTeeter = 80, msoAnimEffectWave = 81, msoAnimEffectBoldReveal = 82,
        msoAnimEffectBrushOnUnderline = 83, msoAnimEffectMediaPlay = 183, msoAnimEffectMediaPause = 184,
        msoAnimEffectMediaStop = 185
    }
}
