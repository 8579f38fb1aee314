namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models;
    using AppMedicamentos.Models.Turns;

    /// <summary>
    /// Respuesta de la consulta y la cancelación de turnos
    /// </summary>
    public class APIResultTurnActives
    {
        /// <summary>
        /// Outcome entries for both the query and the cancellation.
        /// </summary>
        public List<Resultado> Result { get; set; }

        public List<TurnActivesModel> TurnsActives { get; set; }
    }
}
