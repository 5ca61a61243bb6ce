// Stand-in for Microsoft.Office.Interop.Word (the Word primary interop assembly). Word is a host
// program: plain interfaces as in the real interop, only the members the code calls. The stand-in
// reaches no Word: `new Application()` fails as it does where Word is not installed (class not
// registered), which the callers treat as "cannot convert".
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    [ComImport, Guid("00020970-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Template NormalTemplate { get; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            // REGDB_E_CLASSNOTREG, what creating Word gives where it is not installed.
            throw new COMException("Word.Application is not registered on this machine.", unchecked((int)0x80040154));
        }

        public Documents Documents { get { return null; } }
        public Document ActiveDocument { get { return null; } }
        public Template NormalTemplate { get { return null; } }
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public interface Documents
    {
        int Count { get; }
        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform);
    }

    public interface Document
    {
        void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks);
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Template
    {
        bool Saved { get; set; }
    }

    public enum WdSaveOptions { wdPromptToSaveChanges = -2, wdSaveChanges = -1, wdDoNotSaveChanges = 0 }

    public enum WdSaveFormat { wdFormatHTML = 8, wdFormatXPS = 18 }
}
