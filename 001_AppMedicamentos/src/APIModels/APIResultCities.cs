namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models;

    /// <summary>
    /// Ciudades de un departamento
    /// </summary>
    public class APIResultCities
    {
        /// <summary>
        /// Cities of the requested department.
        /// </summary>
        public List<Ciudades> Cities { get; set; }
    }
}
