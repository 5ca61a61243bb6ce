namespace MireRa
{
    /// <summary>
    /// Shared boxed booleans, so dependency property defaults and values do not box anew.
    /// </summary>
    public static class BooleanBoxes
    {
        public static readonly object TrueBox = true;

        public static readonly object FalseBox = false;
    }
}
