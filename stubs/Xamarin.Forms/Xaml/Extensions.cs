// Stands in for Xamarin.Forms.Xaml.Extensions.LoadFromXaml, which the generated InitializeComponent() calls: it finds
// the page's XAML, embedded by Xamarin.Forms.targets as the resource "<x:Class>.xaml", and builds the page from it.
using System;
using System.IO;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XamlLoader.Load(view, GetXaml(callingType));
            return view;
        }

        /// <summary>The XAML text of type (the embedded resource type.FullName + ".xaml" of its assembly).</summary>
        internal static string GetXaml(Type type)
        {
            using (var stream = type.Assembly.GetManifestResourceStream(type.FullName + ".xaml"))
            {
                // This stub throws InvalidOperationException when no XAML is found. Xamarin.Forms
                // throws XamlParseException.
                if (stream == null) throw new InvalidOperationException($"No embedded XAML found for {type.FullName}");
                using (var reader = new StreamReader(stream)) return reader.ReadToEnd();
            }
        }
    }
}
