// Stands in for Xamarin.Forms.Rectangle: the bounds given to AbsoluteLayout children.
namespace Xamarin.Forms
{
    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Read-only here; Xamarin.Forms gives these setters.
        /// </summary>
        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }

        public override string ToString() => $"{X},{Y},{Width},{Height}";
    }
}
