// Stands in for Xamarin.Forms.GridLength and GridUnitType: the height of a grid row or width of a column.
namespace Xamarin.Forms
{
    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto,
    }

    public struct GridLength
    {
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public override string ToString() =>
            GridUnitType == GridUnitType.Auto ? "Auto" : GridUnitType == GridUnitType.Star ? Value + "*" : Value.ToString();
    }
}
