/*
 * Checks a device permission and asks for it when it is not granted yet.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace NorriRo.Models.Helpers
{
    public static class PermissionHelper
    {
        public static async Task<PermissionStatus> CheckPermission<TPermission>() where TPermission : Permissions.BasePermission, new()
        {
            var status = await Permissions.CheckStatusAsync<TPermission>();
            if (status != PermissionStatus.Granted)
                status = await Permissions.RequestAsync<TPermission>();
            return status;
        }
    }
}
