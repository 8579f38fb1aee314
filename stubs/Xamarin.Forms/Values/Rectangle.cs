// Stands in for Xamarin.Forms.Rectangle: the bounds given to AbsoluteLayout children.
using System;

namespace Xamarin.Forms
{
    public struct Rectangle : IEquatable<Rectangle>
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }

        public bool Equals(Rectangle other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;

        public override bool Equals(object obj) => obj is Rectangle other && Equals(other);

        public override int GetHashCode() => (X, Y, Width, Height).GetHashCode();

        public override string ToString() => $"{X},{Y},{Width},{Height}";
    }
}
