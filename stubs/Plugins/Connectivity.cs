// Stand-in for Plugin.Connectivity: whether the phone has a network, as its caller sets it in Phone.IsConnected
// (connected unless set otherwise).
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms.StandIn;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    internal sealed class ConnectivityImplementation : IConnectivity
    {
        public bool IsConnected => Phone.IsConnected;

        public Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000) => Task.FromResult(Phone.IsConnected);
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }
}
