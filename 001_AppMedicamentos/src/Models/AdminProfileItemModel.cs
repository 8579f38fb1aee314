namespace AppMedicamentos.Models
{
    using AppMedicamentos.Soporte.Framework.Enumerators;

    /// <summary>
    /// Opción del menú "Mi cuenta"
    /// </summary>
    public class AdminProfileItemModel
    {
        public EnumPages Page { get; set; }

        public string MenuTitle { get; set; }

        public string Image { get; set; }
    }
}
