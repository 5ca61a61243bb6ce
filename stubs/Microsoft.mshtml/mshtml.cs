// Stand-in for Microsoft.mshtml: the document, element and style members the callers set on a loaded page.
// There is no Internet Explorer behind it: the values are only kept.
namespace mshtml
{
    public interface IHTMLStyle
    {
        string overflow { get; set; }
        string textAlign { get; set; }
        object width { get; set; }
        object height { get; set; }
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);
    }

    public interface IHTMLElement
    {
        IHTMLStyle style { get; }
    }

    public interface HTMLDocument
    {
        IHTMLElement documentElement { get; }
        IHTMLElement body { get; }
    }
}
