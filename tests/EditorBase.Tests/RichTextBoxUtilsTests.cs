using TeacherAssistant.CoursewareEditor.CommonUtils;
using Xunit;

namespace EditorBase.Tests
{
    public class RichTextBoxUtilsTests
    {
        [Fact]
        public void MaxFontSizeIsTheLargestInTheDocumentNotTheLast()
        {
            string xaml = "<FlowDocument><Paragraph><Run FontSize=\"12\">a</Run><Run FontSize=\"36\">b</Run><Run FontSize=\"18.5\">c</Run></Paragraph></FlowDocument>";

            Assert.Equal(36, RichTextBoxUtils.CalMaxFontSize(xaml, 20));
        }
    }
}
