/*
 * Analytics contract: InitWithId returns the manager, so calls can be chained into TrackScreen.
 */
namespace AppMedicamentos.Interface
{
    public interface IAnalyticsManager
    {
        IAnalyticsManager InitWithId(string analyticsId);
        void TrackScreen(ScreenName screen);
    }

    public enum ScreenName
    {
        Login,
        Main
    }
}
