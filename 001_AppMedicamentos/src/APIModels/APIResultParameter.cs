namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models.Configuration;

    /// <summary>
    /// Respuesta de la consulta de parámetros (todos o uno)
    /// </summary>
    public class APIResultParameter
    {
        /// <summary>
        /// Filled when all parameters are requested; Parameter holds a single one.
        /// </summary>
        public List<ParameterModel> Parameters { get; set; }

        public ParameterModel Parameter { get; set; }
    }
}
