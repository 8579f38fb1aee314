// Stands in for Xamarin.Forms.BindingMode, BindingBase and Binding: what a binding says
// (path, mode, source, string format); BindingExpression.cs applies it.
namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, object source = null)
        {
            Path = path;
            Mode = mode;
            Source = source;
        }

        /// <summary>Dotted property path; "." or empty = the source itself.</summary>
        public string Path { get; set; }
        /// <summary>Explicit source; null = the target's BindingContext.</summary>
        public object Source { get; set; }
    }
}
