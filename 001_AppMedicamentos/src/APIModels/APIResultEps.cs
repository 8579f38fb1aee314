namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models;

    /// <summary>
    /// EPS de una ciudad
    /// </summary>
    public class APIResultEps
    {
        /// <summary>
        /// EPS entries available for the requested city.
        /// </summary>
        public List<Eps> Eps { get; set; }
    }
}
