namespace Quanevel.Common.Controls.Windows
{
    /// <summary>
    /// 提示图标类型
    /// </summary>
    public enum PromptEnum
    {
        None,
        Yes,
        Wrong,
        OK,
        Information,
        Warning,
        Error,
        // The name the online test's lists use for Error.
        Erro = Error
    }
}
