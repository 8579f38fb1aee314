// Stands in for the Xamarin.Forms enums the app and its XAML use.
using System;

namespace Xamarin.Forms
{
    [Flags]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1,
        Italic = 2,
    }

    [Flags]
    public enum TextDecorations
    {
        None = 0,
        Underline = 1,
        Strikethrough = 2,
    }

    public enum TextAlignment
    {
        Start,
        Center,
        End,
    }

    public enum LineBreakMode
    {
        NoWrap,
        WordWrap,
        CharacterWrap,
        HeadTruncation,
        TailTruncation,
        MiddleTruncation,
    }

    public enum NamedSize
    {
        Default,
        Micro,
        Small,
        Medium,
        Large,
    }

    public enum StackOrientation
    {
        Vertical,
        Horizontal,
    }

    public enum Aspect
    {
        AspectFit,
        AspectFill,
        Fill,
    }

    public enum ReturnType
    {
        Default,
        Done,
        Go,
        Next,
        Search,
        Send,
    }

    public enum SeparatorVisibility
    {
        Default,
        None,
    }

    public enum ListViewSelectionMode
    {
        None,
        Single,
    }
}
