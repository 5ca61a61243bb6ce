/*
 * Maps item geometry into another coordinate space by scaling each axis and shifting positions by
 * a fixed offset.
 */
namespace Quanevel.Common.Office
{
    public class ItemPropertyFormat
    {
        private readonly double offsetX;
        private readonly double offsetY;
        private readonly double xScale = 1;

        private readonly double yScale = 1;

        public ItemPropertyFormat(double xScale, double yScale, double offsetx, double offsety)
        {
            this.xScale = xScale;
            this.yScale = yScale;
            offsetX = offsetx;
            offsetY = offsety;
        }

        /// <summary>
        /// Changes the given object in place and returns the same instance. Sizes are only scaled,
        /// while Top and Left are also offset: Top 10 with yScale 2 and offsetY 5 becomes 25, and
        /// Height 10 becomes 20.
        /// </summary>
        public ItemPropertys Format(ItemPropertys ItemProperty)
        {
            ItemProperty.Top = (float)(ItemProperty.Top * yScale + offsetY);
            ItemProperty.Left = (float)(ItemProperty.Left * xScale + offsetX);
            ItemProperty.Height = (float)(ItemProperty.Height * yScale);
            ItemProperty.Width = (float)(ItemProperty.Width * xScale);
            return ItemProperty;
        }
    }
}
