/*
 * Location checks at three levels: the device setting, the setting together with app permission,
 * and a native permission prompt.
 */
using System.Threading.Tasks;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface ILocationPermissions
    {
        /// <summary>Determines whether the phone has location enabled.</summary>
        /// <returns></returns>
        bool IsLocationEnabled();

        /// <summary>
        /// backgroundRequired covers background location as well and is false by default.
        /// </summary>
        Task<bool> IsLocationEnabledAndAllowed(bool backgroundRequired = false);

        Task<bool> NativePromptToAllowLocationAsync(bool backgroundRequired = false);
    }
}
