/*
 * Lists the two menu entries the navigation menu can select.
 */
namespace AppMedicamentos.Models
{
    public enum MenuItemType
    {
        Browse,
        About
    }
}
