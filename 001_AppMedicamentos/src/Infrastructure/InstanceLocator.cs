/*
 * Creates one MainViewModel when the locator is built and exposes it through Main, which can later
 * be replaced.
 */
namespace AppMedicamentos.Infrastructure
{
    using AppMedicamentos.ViewModels;

    public class InstanceLocator
    {
        public MainViewModel Main { get; set; }

        public InstanceLocator()
        {
            Main = new MainViewModel();
        }
    }
}
