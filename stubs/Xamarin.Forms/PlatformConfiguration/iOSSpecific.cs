// Stands in for the namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific: the app only names it in a using
// directive (TestPage.xaml.cs), so it only has to exist.
namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    /// <summary>Marks the namespace; nothing from it is used.</summary>
    public static class iOSSpecificNamespace
    {
    }
}
