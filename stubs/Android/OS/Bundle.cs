// Stand-in for Android.OS.Bundle (the activity's saved state; Android passes none on a first start) and
// Android.Runtime.GeneratedEnumAttribute.
namespace Android.OS
{
    public sealed class Bundle
    {
    }
}

namespace Android.Runtime
{
    [System.AttributeUsage(System.AttributeTargets.Parameter | System.AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : System.Attribute
    {
    }
}
