/*
 * Supplies the side menu as a fixed list of six entries, each pairing an EnumPages value with a
 * title, detail text and image, built when the view model is created. LoginViewModel's constructor
 * replaces the shared menu with a new instance of this class.
 */
using AppMedicamentos.Models;
using AppMedicamentos.Soporte.Framework.Enumerators;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    /// <summary>
    /// Adds nothing to MenuModel; it only gives the menu list its own item type.
    /// </summary>
    public class MenuItemViewModel : AppMedicamentos.Models.MenuModel
    {
    }

    public class MenuViewModel
    {
        public ObservableCollection<MenuItemViewModel> MenuList { get; set; }

        /// <summary>
        /// Not assigned anywhere in this class.
        /// </summary>
        public String UserFullName { get; set; }

        public String ProfilePicture { get; set; }
        public MenuViewModel()
        {
            GetMenu();
            // Default profile image until another picture is assigned.
            ProfilePicture = "ProfileImage.png";
        }
        /// <summary>
        /// Entries appear in the bound menu in the order they are listed here.
        /// </summary>
        private void GetMenu()
        {
            ObservableCollection<MenuItemViewModel> menuItemViewModels = new ObservableCollection<MenuItemViewModel>()
            {
                new MenuItemViewModel
                {
                  Page = EnumPages.OrderMake,
                  MenuTitle = "Realice",
                  MenuDetail = "Un pedido",
                  Image = "TextOrange.png"
                },
                new MenuItemViewModel
                {
                  Page = EnumPages.OrderStatus,
                  MenuTitle = "Consulta",
                  MenuDetail = "Estados de pedidos",
                  Image = "MotoBlue.png"
                },
                 new MenuItemViewModel
                {
                  Page = EnumPages.TurnCreate,
                  MenuTitle = "Crea",
                  MenuDetail = "Turno",
                  Image = "TimeGreen.png"
                },
                  new MenuItemViewModel
                {
                  Page = EnumPages.Turn,
                  MenuTitle = "Consulta y cancela",
                  MenuDetail = "Turnos",
                  Image = "ticket.png"
                },
                   new MenuItemViewModel
                {
                  Page = EnumPages.AdminProfile,
                  MenuTitle = "Información",
                  MenuDetail = "Personal",
                  Image = "ContactYellow.png"
                },
                   new MenuItemViewModel
                {
                  Page = EnumPages.CloseSession,
                  MenuTitle = "Cerrar",
                  MenuDetail = "Sesión",
                  Image = "CloseSession.png"
                },
            };

            MenuList = menuItemViewModels;
        }
    }

}
