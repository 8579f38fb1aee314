// Stands in for Xamarin.Forms.Image, ImageSource, FileImageSource and UriImageSource: an image keeps its source
// (a file name or a URI); nothing is loaded or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image),
            propertyChanged: (b, o, n) => ContentView.SwapChild((Element)b, o, n));
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(Image), Aspect.AspectFit);
        public static readonly BindableProperty IsOpaqueProperty = BindableProperty.Create(nameof(IsOpaque), typeof(bool), typeof(Image), false);

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public bool IsOpaque { get => (bool)GetValue(IsOpaqueProperty); set => SetValue(IsOpaqueProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new[] { Source }.Where(s => s != null));
    }

    public abstract class ImageSource : Element
    {
        /// <summary>
        /// Every non-null string becomes a FileImageSource here, URLs included, whereas
        /// Xamarin.Forms turns an absolute non-file URI string into a UriImageSource.
        /// </summary>
        public static implicit operator ImageSource(string source) => source == null ? null : new FileImageSource { File = source };
    }

    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource));

        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }

        public static implicit operator FileImageSource(string file) => file == null ? null : new FileImageSource { File = file };

        public override string ToString() => File;
    }

    public sealed class UriImageSource : ImageSource
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(UriImageSource));
        public static readonly BindableProperty CachingEnabledProperty = BindableProperty.Create(nameof(CachingEnabled), typeof(bool), typeof(UriImageSource), true);

        public Uri Uri { get => (Uri)GetValue(UriProperty); set => SetValue(UriProperty, value); }
        public bool CachingEnabled { get => (bool)GetValue(CachingEnabledProperty); set => SetValue(CachingEnabledProperty, value); }

        public override string ToString() => Uri?.ToString();
    }
}
