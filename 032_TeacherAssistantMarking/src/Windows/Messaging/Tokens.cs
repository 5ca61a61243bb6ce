/*
 * Holds one shared string constant named Resubmitted.
 */
namespace TeacherAssistant.Marking.Windows.Messaging
{
    internal static class Tokens
    {
        public static readonly string Resubmitted = "{F3DA3C3F-2D2E-45BE-9329-F4C3C1DC1FE4}";
    }
}
