// Stand-in for office.dll (Microsoft.Office.Core): the Office shared interop enums the code uses.
// Only the members called; numbers follow the real type library where known.
namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0, msoTriStateMixed = -2 }

    public enum MsoShapeType
    {
        msoGroup = 6, msoLine = 9, msoOLEControlObject = 12, msoPicture = 13, msoPlaceholder = 14,
        msoTextEffect = 15, msoMedia = 16, msoTextBox = 17
    }

    public enum MsoAutoShapeType { msoShapeRectangle = 1, msoShapeRectangularCallout = 105, msoShapeLineCallout1 = 109 }

    public enum MsoTextOrientation { msoTextOrientationHorizontal = 1 }

    public enum MsoFillType { msoFillSolid = 1 }

    public enum MsoVerticalAnchor { msoAnchorTop = 1, msoAnchorMiddle = 3, msoAnchorBottom = 4 }

    public enum MsoArrowheadStyle { msoArrowheadNone = 1, msoArrowheadTriangle = 2, msoArrowheadOpen = 3 }

    public enum MsoLanguageID { msoLanguageIDEnglishUS = 1033 }

    public enum MsoLineDashStyle { msoLineSolid = 1, msoLineSquareDot = 2, msoLineRoundDot = 3, msoLineLongDash = 7 }
}
