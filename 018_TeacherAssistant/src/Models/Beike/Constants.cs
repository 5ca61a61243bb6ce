namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// Constants
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// BYTE_ARRAY_SIZE
        /// </summary>
        public const int BYTE_ARRAY_SIZE = 700;
        /// <summary>
        /// MOD_ADLER
        /// </summary>
        public const int MOD_ADLER = 65521;
    }
}
