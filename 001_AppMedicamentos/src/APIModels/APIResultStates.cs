/*
 * Response shape whose single States property holds a list of Departamento entries.
 */
namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models;

    /// <summary>
    /// Departamentos
    /// </summary>
    public class APIResultStates
    {
        public List<Departamento> States { get; set; }
    }
}
