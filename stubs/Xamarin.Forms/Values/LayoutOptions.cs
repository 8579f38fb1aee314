// Stands in for Xamarin.Forms.LayoutOptions and LayoutAlignment: how a view is placed in its parent's space.
namespace Xamarin.Forms
{
    public enum LayoutAlignment
    {
        Start,
        Center,
        End,
        Fill,
    }

    public struct LayoutOptions
    {
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        /// <summary>
        /// Read-only in this stub; in Xamarin.Forms, Alignment and Expands also have setters.
        /// </summary>
        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }

        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }
}
