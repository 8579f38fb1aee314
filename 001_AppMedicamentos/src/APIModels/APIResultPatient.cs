namespace AppMedicamentos.APIModels
{
    using System.Collections.Generic;
    using AppMedicamentos.Models;

    /// <summary>
    /// Respuesta de la consulta del paciente
    /// </summary>
    public class APIResultPatient
    {
        /// <summary>
        /// Outcome entries, separate from the patient data.
        /// </summary>
        public List<Resultado> Results { get; set; }

        public List<PatientModel> Patients { get; set; }
    }
}
