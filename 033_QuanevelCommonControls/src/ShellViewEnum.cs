namespace Quanevel.Common.Controls
{
    /// <summary>
    /// The views of the main window's shell that Select navigates to.
    /// </summary>
    public enum ShellViewEnum
    {
        MainView,
        ResourceCenter,
        MyResource,
        LocalMyResource,
        GetMyResources,
        ShareResource,
        ClassicalContentArea,
        PreLearing,
        PreLearningBoard,
        WeikeEdit,
        Beike,
        XueXi,
        Classroom,
        Interaction,
        MyStudyView,
        PersonalSpace
    }
}
