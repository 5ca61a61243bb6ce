namespace Quanevel.Common.Office
{
    /// <summary>
    /// Position, size and rotation of one item on a page.
    /// </summary>
    public class ItemPropertys
    {
        public float Left { get; set; }

        public float Top { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public float Rotation { get; set; }
    }
}
