/*
 * Defines four rotation modes with explicit integer values zero through three.
 */
namespace AppMedicamentos.Soporte.Framework.Enumerators
{
    public enum EnumRotate
    {
        TwistOnlyRight=0,

        TwistOnlyLeft=1,

        RotativeToRight=2,

        RotativeToLeft=3,
    }

}
