namespace AppMedicamentos.Models
{
    /// <summary>
    /// EPS de una ciudad
    /// </summary>
    public class Eps
    {
        public string IdEps { get; set; }

        public string EpsName { get; set; }

        /// <summary>
        /// "1" si se puede recoger el pedido en una droguería
        /// </summary>
        public string HasPharmacy { get; set; }

        /// <summary>
        /// "1" si la EPS maneja fórmula electrónica
        /// </summary>
        public string ApplyElectronicFormula { get; set; }
    }
}
