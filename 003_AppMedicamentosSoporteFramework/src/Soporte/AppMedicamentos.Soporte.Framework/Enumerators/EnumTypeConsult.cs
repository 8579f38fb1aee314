/*
 * Three consult kinds numbered from 1, so Turn is 2 and Mix is 3.
 */
namespace AppMedicamentos.Soporte.Framework.Enumerators
{
    public enum EnumTypeConsult
    {
        Order = 1,

        Turn,
        
        Mix,
        
    }
}
