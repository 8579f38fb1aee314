namespace AppMedicamentos.Models
{
    /// <summary>
    /// Oficina donde se puede pedir un turno
    /// </summary>
    public class OfficeItemTurnModel
    {
        public int OfficeId { get; set; }

        public string OfficeName { get; set; }

        public string City { get; set; }

        public string Address { get; set; }

        public string PhoneOffice { get; set; }

        public string SchedulerAttention { get; set; }

        /// <summary>
        /// Distancia en kilómetros
        /// </summary>
        public double Distance { get; set; }

        public int TurnsToWait { get; set; }

        /// <summary>
        /// Tiempo promedio de espera
        /// </summary>
        public int TimeToWait { get; set; }

        public int EntityId { get; set; }

        public string EntityName { get; set; }

        public int ServiceId { get; set; }
    }
}
