// Stand-in for Xamarin.Essentials' permission prompt: the user allows what the app asks for.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The user's answer to a permission request.
    /// </summary>
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
    }

    /// <summary>
    /// The permissions the app asks the user for.
    /// </summary>
    public static class Permissions
    {
        /// <summary>
        /// A permission.
        /// </summary>
        public abstract class BasePermission
        {
        }

        /// <summary>
        /// The phone's position while the app is in use.
        /// </summary>
        public class LocationWhenInUse : BasePermission
        {
        }

        /// <summary>
        /// Asks the user for a permission.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    }
}
