/*
 * Data for one side-menu entry: the EnumPages value it opens, plus the title, detail text and
 * image it shows.
 */
namespace AppMedicamentos.Models
{
    using AppMedicamentos.Soporte.Framework.Enumerators;

    /// <summary>
    /// Opción del menú lateral
    /// </summary>
    public class MenuModel
    {
        public EnumPages Page { get; set; }

        public string MenuTitle { get; set; }

        public string MenuDetail { get; set; }

        public string Image { get; set; }
    }
}
