namespace teacherAssistant.GuideModal
{
    /// <summary>
    /// The agent's first-use guide. Its steps and windows were never shipped, so no step is shown and completing
    /// one has nothing to close.
    /// </summary>
    public static class GuideManger
    {
        public static void CompleteGuide<T>()
        {
        }
    }
}
