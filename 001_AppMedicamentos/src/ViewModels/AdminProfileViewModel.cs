/*
 * Supplies the account screen with the user's given name, a fixed profile picture file name and a
 * fixed list of six menu entries. Each entry carries an EnumPages value, and its own
 * ItemSelectedCommand in AdminProfileItemViewModel decides what that value opens. This class only
 * builds the list and handles the separate edit-profile command.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels.Security;
using AppMedicamentos.Views.Security;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class AdminProfileViewModel : BaseViewModel
    {
        #region Directives
        private readonly MainViewModel mainViewModel;
        #endregion

        #region Properties
        private string userFullName;
        public string UserFullName
        {
            get => userFullName;
            set => SetProperty(ref userFullName, value);
        }

        private string userPicture;
        public string UserPicture
        {
            get => userPicture;
            set => SetProperty(ref userPicture, value);
        }

        private List<AdminProfileItemViewModel> optionsList;
        public List<AdminProfileItemViewModel> OptionsList
        {
            get => this.optionsList;
            // Unlike the other properties, this setter does not go through SetProperty, so
            // assigning a new list raises no PropertyChanged; the list is filled once in the
            // constructor.
            set => this.optionsList = value;
        }

        /// <summary>Command to edit profile</summary>
        public ICommand EditProfileCommand => new Command(EditProfile);

        #endregion

        #region Methods

        /// <summary>Initializes a new instance of the <see cref="T:AdminProfileViewModel"/> class.</summary>
        public AdminProfileViewModel()
        {
            // UserInfo on the shared MainViewModel must already be set when this constructor runs,
            // or reading GivenName throws.
            mainViewModel = MainViewModel.GetInstance();
            UserFullName = mainViewModel.UserInfo.GivenName;
            UserPicture = "Icon_Profile.png";

            // Entries appear in list order. The Page value, not MenuTitle, decides the action, so
            // the entry titled Mis ubicaciones opens ProfileManagementPage and the last entry logs
            // out.
            OptionsList = new List<AdminProfileItemViewModel>
            {
                new AdminProfileItemViewModel()
                {
                    Page = EnumPages.NotificationsPage,
                    MenuTitle = "Notificaciones",
                    Image = "Icon_Notifications"
                },
                new AdminProfileItemViewModel()
                {
                    Page = EnumPages.OrdersStatusPage,
                    MenuTitle = "Estado de mis pedidos",
                    Image = "Icon_Order_Home"
                },
                new AdminProfileItemViewModel()
                {
                    Page = EnumPages.TurnPage,
                    MenuTitle = "Mis turnos",
                    Image = "Icon_Turns"
                },
                new AdminProfileItemViewModel()
                {
                    Page = EnumPages.AccountEditPage,
                    MenuTitle = "Mis ubicaciones",
                    Image = "Icon_Address"
                },
                new AdminProfileItemViewModel()
                {
                    Page = EnumPages.NotificationsManagePage,
                    MenuTitle = "Administrar notificaciones",
                    Image = "Icon_NotificationAdmin"
                },
                new AdminProfileItemViewModel()
                {
                    Page = EnumPages.CerrarSesion,
                    MenuTitle = "Cerrar sesión",
                    Image = "Icon_Close_Sesion"
                }
            };
        }

        /// <summary>Edits the profile.</summary>
        private async void EditProfile(object obj)
        {
            // A new AccountViewModel is stored on the shared instance before AccountEditPage is
            // pushed, replacing any previous one.
            mainViewModel.Account = new AccountViewModel(true);
            await mainViewModel.NavigationHandler.PushAsync(new AccountEditPage(), true);
        }
        #endregion
    }
}
