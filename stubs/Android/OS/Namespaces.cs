// Stand-in for the namespaces MainActivity imports and uses nothing from: Android.Widget, Android.Gms.Common and
// Android.Gms.Common.Apis (each only has to exist).
namespace Android.Widget
{
    internal static class Namespace
    {
    }
}

namespace Android.Gms.Common
{
    internal static class Namespace
    {
    }
}

namespace Android.Gms.Common.Apis
{
    internal static class Namespace
    {
    }
}
