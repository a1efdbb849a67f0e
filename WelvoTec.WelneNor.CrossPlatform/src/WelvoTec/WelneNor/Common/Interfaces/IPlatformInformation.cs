using WelvoTec.WelneNor.Common.AppObjects;

namespace WelvoTec.WelneNor.Common.Interfaces
{
    /// <summary>
    /// The device and the installed app, as each platform reports them.
    /// </summary>
    public interface IPlatformInformation
    {
        string AppVersion { get; }

        DeviceType DeviceType { get; }

        string OsVersion { get; }

        int OsVersionBase { get; }

        string DeviceId { get; }

        double ScreenScale { get; }

        void OpenLocationSettings();

        void OpenAppStore();

        bool IsLowQualityDevice();

        bool IsInForeground();

        bool IsLocationEnabled();
    }
}
