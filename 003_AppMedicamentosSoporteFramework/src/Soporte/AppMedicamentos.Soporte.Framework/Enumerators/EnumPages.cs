namespace AppMedicamentos.Soporte.Framework.Enumerators
{
    public enum EnumPages
    {
        Home,        
        ShowMessage,
        Menu,
        QualifyService,
        Test,
        OrderMake,
        OrderMakeStep2,
        OrderStatus,
        WhoCreateOrder,
        AccountCreate,
        AdminProfile,
        Login,
        ProfileEdit,
        RecoveryPassword,
        ChangePassword,
        CloseSession,
        Notifications,
        NotificationAdministration,
        Profiles,
        TurnCreate,
        Turn
    }
}
