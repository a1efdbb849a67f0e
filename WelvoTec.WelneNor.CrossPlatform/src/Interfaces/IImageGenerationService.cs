using System.Threading.Tasks;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    /// <summary>Interface IImageGenerationService.</summary>
    public interface IImageGenerationService
    {
        /// <summary>Deletes the cache.</summary>
        void DeleteCache();

        /// <summary>Gets the image file path if it exists.</summary>
        string GetImageFilePath(string routeCode);

        /// <summary>Generates the vehicle icon with code.</summary>
        /// <param name="stopType">Type of the stop.</param>
        /// <param name="routeCode">The route code.</param>
        /// <returns></returns>
        Task<string> GenerateVehicleIconWithCode(StopType? stopType, string routeCode, bool isDarkMode = false);
    }
}
