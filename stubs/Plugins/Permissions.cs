// Stand-in for Plugin.Permissions: the phone's run-time permissions. Every permission has the status its caller sets
// in CrossPermissions.Status, and a request is answered with it (Denied unless set otherwise: the user refuses).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms.StandIn;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;

        /// <summary>The status of every permission, and the user's answer when the app asks for one.</summary>
        public static PermissionStatus Status { get; set; } = PermissionStatus.Denied;
    }

    public class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(CrossPermissions.Status);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
            Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => CrossPermissions.Status));

        public bool OpenAppSettings()
        {
            // This stub only records the call and returns true, while the real plugin opens the
            // app's settings screen.
            Phone.Record(Phone.Log, "OpenAppSettings");
            return true;
        }

        /// <summary>Android hands the activity's permission results on (the requests here are answered at once).</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        bool OpenAppSettings();
    }

    public enum Permission
    {
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}
