/*
 * Declares an empty internal class with no members.
 */
namespace TeacherAssistant.Modules.Homework.WorkComplexModule
{
    class Class1
    {
    }
}
