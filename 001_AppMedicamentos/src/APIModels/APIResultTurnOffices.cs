namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models.Turns;

    /// <summary>
    /// Oficinas donde se puede pedir un turno
    /// </summary>
    public class APIResultTurnOffices
    {
        /// <summary>
        /// Offices where a turn can be requested.
        /// </summary>
        public List<OfficesTurnModel> Offices { get; set; }
    }
}
