// Stand-in for Com.OneSignal: push notifications. The tags the app sends or deletes are recorded through Phone
// (kind PushTag: title = the key, text = the value, null when the tag is deleted); the subscription through Phone.Log.
using Com.OneSignal.Abstractions;
using Xamarin.Forms.StandIn;

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static IOneSignal Current { get; } = new OneSignalImplementation();
    }

    internal sealed class OneSignalImplementation : IOneSignal
    {
        public XamarinBuilder StartInit(string appID) => new XamarinBuilder();

        public void SendTag(string tagName, string tagValue) => Phone.Record(Phone.PushTag, tagName, tagValue);

        public void DeleteTag(string key) => Phone.Record(Phone.PushTag, key);

        public void SetSubscription(bool enable) => Phone.Record(Phone.Log, "OneSignal.SetSubscription", enable.ToString());
    }
}

namespace Com.OneSignal.Abstractions
{
    public interface IOneSignal
    {
        XamarinBuilder StartInit(string appID);

        void SendTag(string tagName, string tagValue);

        void DeleteTag(string key);

        void SetSubscription(bool enable);
    }

    public class XamarinBuilder
    {
        public void EndInit()
        {
        }
    }
}
