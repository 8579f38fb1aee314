namespace AppMedicamentos.Models.Turns
{
    /// <summary>
    /// Ciudad de una oficina de turnos
    /// </summary>
    public class CityTurnModel
    {
        public string Name { get; set; }
    }
}
