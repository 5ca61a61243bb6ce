namespace Quanevel.Common.Office
{
    /// <summary>
    /// PowerPoint release a deck was written by / is opened with.
    /// </summary>
    public enum PowerPointVersion
    {
        PowerPoint2003,
        PowerPoint2007,
        PowerPoint2010,
        PowerPoint2013
    }
}
