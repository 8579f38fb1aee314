/*
 * Numbers two policy kinds from 1: HabeasData is 2, and 0 names none.
 */
namespace AppMedicamentos.Soporte.Framework.Enumerators
{
    public enum EnumPolicies
    {
        TerminosCondiciones=1,

        HabeasData,
    }
}
