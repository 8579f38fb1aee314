// Stands in for Xamarin.Forms.Color: an RGBA colour (components 0..1) with the named colours the app uses,
// FromHex/FromRgb/FromRgba, and the conversion to System.Drawing.Color.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    public struct Color
    {
        private readonly bool isDefault;

        public Color(double r, double g, double b, double a)
        {
            R = Clamp(r);
            G = Clamp(g);
            B = Clamp(b);
            A = Clamp(a);
            isDefault = false;
        }

        /// <summary>
        /// The chained constructor clamps the -1s, so Default reads R, G, B and A as 0 here, where
        /// Xamarin.Forms gives -1.
        /// </summary>
        private Color(bool isDefault) : this(-1, -1, -1, -1) => this.isDefault = isDefault;

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        /// <summary>"No colour set": the platform's own colour.</summary>
        public static Color Default => new Color(true);
        public static Color Transparent => new Color(1, 1, 1, 0);
        public static Color Black => FromRgb(0, 0, 0);
        public static Color White => FromRgb(255, 255, 255);
        public static Color Gray => FromRgb(128, 128, 128);
        public static Color Red => FromRgb(255, 0, 0);
        public static Color Green => FromRgb(0, 128, 0);

        public static Color FromRgb(int r, int g, int b) => new Color(r / 255d, g / 255d, b / 255d, 1);

        public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);

        /// <summary>"#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB" (the '#' is optional); anything else gives Default.</summary>
        public static Color FromHex(string hex)
        {
            string h = (hex ?? "").Trim().TrimStart('#');
            if (h.Length == 3 || h.Length == 4) h = string.Concat(Array.ConvertAll(h.ToCharArray(), c => new string(c, 2)));
            if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                return Default;
            double a = h.Length == 8 ? (v >> 24 & 0xFF) / 255d : 1;
            return new Color((v >> 16 & 0xFF) / 255d, (v >> 8 & 0xFF) / 255d, (v & 0xFF) / 255d, a);
        }

        public static implicit operator System.Drawing.Color(Color color) =>
            color.isDefault
                ? System.Drawing.Color.Empty
                : System.Drawing.Color.FromArgb(Byte(color.A), Byte(color.R), Byte(color.G), Byte(color.B));

        /// <summary>
        /// Gives "#AARRGGBB" here, while Xamarin.Forms' Color.ToString gives a bracketed list of
        /// components, hue, saturation and luminosity.
        /// </summary>
        public override string ToString() =>
            isDefault ? "Default" : $"#{Byte(A):X2}{Byte(R):X2}{Byte(G):X2}{Byte(B):X2}";

        private static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        private static int Byte(double v) => (int)Math.Round(v * 255);
    }
}
