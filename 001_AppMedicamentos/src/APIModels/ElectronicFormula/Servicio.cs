namespace AppMedicamentos.APIModels.ElectronicFormula
{
    /// <summary>
    /// Servicio de la fórmula (la aplicación no lee ninguno de sus datos)
    /// </summary>
    public class Servicio
    {
    }
}
