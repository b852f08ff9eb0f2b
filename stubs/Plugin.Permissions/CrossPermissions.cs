// Stand-in for Plugin.Permissions (CrossPermissions, IPermissions, Permission, PermissionStatus): only what the view models call.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }

    /// <summary>
    /// Asks for and reports the user's runtime permissions.
    /// </summary>
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    /// <summary>
    /// The platform's permissions, set by the host at start.
    /// </summary>
    public static class CrossPermissions
    {
        public static IPermissions Current { get; set; }
    }
}
