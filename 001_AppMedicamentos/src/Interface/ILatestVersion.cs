namespace AppMedicamentos.Interface
{
    public interface ILatestVersion
    {
        /// <summary>
        /// Read-only; each platform supplies its own installed version string.
        /// </summary>
        string InstalledVersionNumber { get; }

        // Get the app package name (Android: package name, iOS: App bunde)
        string PackageName { get; }

        // Open the store where the user can download newest version
        void OpenStore();
    }
}
