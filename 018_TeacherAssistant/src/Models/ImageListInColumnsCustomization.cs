namespace TeacherAssistant.Models
{
    /// <summary>
    /// How the column editor shows a module: the default one (checked, fixed), shown, or hidden.
    /// </summary>
    public enum ImageListInColumnsCustomization
    {
        ColumnsOfChecked,
        ColumnsOfSelected,
        ColumnsOfUnselected
    }
}
