/*
 * Five sizes counted from 0, so Micro is 0 and Big is 4.
 */
namespace AppMedicamentos.Soporte.Framework.Enumerators
{
    public enum EnumSize
    {
        Micro,
        Small,
        Mediun,
        Large,
        Big,
    }
}
