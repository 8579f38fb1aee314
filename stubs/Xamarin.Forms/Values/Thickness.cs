// Stands in for Xamarin.Forms.Thickness: margins and paddings (left, top, right, bottom).
namespace Xamarin.Forms
{
    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Read-only in this stub; in Xamarin.Forms each side also has a setter.
        /// </summary>
        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
    }
}
