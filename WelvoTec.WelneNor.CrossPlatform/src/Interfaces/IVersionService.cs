/*
 * A single async call that refreshes the app upgrade settings.
 */
using System.Threading.Tasks;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IVersionService
    {
        Task RefreshAppUpgradeSettingsAsync();
    }
}
