/*
 * Checks a runtime permission and asks for it when it is missing. If it stays refused, the user is
 * told to open the app settings. The result is true only when the permission is already granted or
 * the request reports no refusal. Every path that shows an alert returns false, whether or not the
 * user picks Settings.
 */
namespace AppMedicamentos.Helpers
{
    using Models;
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using Plugin.Permissions;
    using Plugin.Permissions.Abstractions;
    using System;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public static class UtilsHelper
    {
        public static async Task<bool> CheckPermissions(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            bool showRationale = false;
            if (status == PermissionStatus.Denied)
            {
                // On iOS a denied permission is not requested again: the user is only offered the
                // settings page, and the call reports false.
                if (Device.RuntimePlatform == "iOS")
                {
                    string title = $"{ permission.ToString() } Permission";
                    string message = $"To use this plugin the {permission.ToString()} permission is required. Please go into Settings and turn on { permission.ToString()} for the app.";

                    string positiveActionText = "Settings";
                    string negativeActionText = "Maybe Later";

                    var displayAlert = Application.Current?.MainPage?.DisplayAlert(title, message, positiveActionText, negativeActionText);

                    // With no application or main page there is nowhere to show the alert, so the
                    // call gives up and returns false.
                    if (displayAlert == null)
                        return false;

                    bool openSettings = await displayAlert;
                    if (openSettings)
                        CrossPermissions.Current.OpenAppSettings();

                    return false;
                }
                else
                    showRationale = true;
            }

            // Any status other than Granted, such as an unknown one, leads to a system request.
            if (showRationale || status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { permission });

                // A result map without this permission is not treated as a refusal, so the code
                // falls through to true.
                if (results.ContainsKey(permission) && results[permission] != PermissionStatus.Granted)
                {
                    string title = $"{ permission.ToString() } Permission";
                    string message = $"To use the plugin the {permission.ToString()} permission is required.";

                    string positiveActionText = "Settings";
                    string negativeActionText = "Maybe Later";

                    var displayAlert = Application.Current?.MainPage?.DisplayAlert(title, message, positiveActionText, negativeActionText);

                    if (displayAlert == null)
                        return false;

                    bool openSettings = await displayAlert;
                    if (openSettings)
                        CrossPermissions.Current.OpenAppSettings();

                    return false;
                }
            }

            return true;
        }
    }
}
