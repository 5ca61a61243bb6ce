namespace TeacherAssistant.CoursewareEditor.DAL.Logic
{
    public abstract partial class ModelBase
    {
        /// <summary>
        /// Null for null or non-numeric text.
        /// </summary>
        protected int? GetInt(string str)
        {
            int num;
            if (int.TryParse(str, out num))
            {
                return num;
            }
            return null;
        }

        protected double? GetDouble(string str)
        {
            double num;
            if (double.TryParse(str, out num))
            {
                return num;
            }
            return null;
        }
    }
}
