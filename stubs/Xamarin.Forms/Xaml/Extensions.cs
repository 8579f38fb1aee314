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
                if (stream == null) throw new InvalidOperationException($"No embedded XAML found for {type.FullName}");
                using (var reader = new StreamReader(stream)) return reader.ReadToEnd();
            }
        }
    }

    /// <summary>Builds an element tree from XAML onto an existing root.</summary>
    internal static class XamlLoader
    {
        /// <summary>
        /// PART 2 (not written yet): parse xaml and build it onto view: elements through their xmlns, attributes and
        /// property elements converted with ValueConverter, content properties, attached properties, markup
        /// extensions ({StaticResource} falling back to Application.Current.Resources, {x:Static}, {Binding} through
        /// SetBinding, IMarkupExtension), x:Key resources, x:Name registered in a Internals.NameScope set on view
        /// (NameScope.SetNameScope), events wired to the code-behind's methods, DataTemplate kept as
        /// new DataTemplate(() => build its content).
        /// </summary>
        internal static void Load(object view, string xaml)
        {
        }
    }
}
