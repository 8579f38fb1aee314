namespace AppMedicamentos.APIModels.ElectronicFormula
{
    /// <summary>
    /// Paciente de la prescripción (la aplicación no lee ninguno de sus datos)
    /// </summary>
    public class Paciente
    {
    }
}
