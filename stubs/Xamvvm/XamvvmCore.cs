// Stand-in for Xamvvm.Core: the page and page-model contracts, the current factory, the logger and
// the logging extensions (which do nothing while no logger is set).
using System;
using System.Threading.Tasks;

namespace Xamvvm
{
    public interface IBasePageModel
    {
    }

    public interface IBasePage<out TPageModel> where TPageModel : class, IBasePageModel
    {
    }

    /// <summary>
    /// Only three members are declared here; Xamvvm's IBaseFactory declares more, including push
    /// and pop methods, which this stub places on XamvvmFormsFactory alone.
    /// </summary>
    public interface IBaseFactory
    {
        IBasePage<TPageModel> GetPageFromCache<TPageModel>(TPageModel setPageModel = null, string cacheKey = null) where TPageModel : class, IBasePageModel;

        IBasePage<TPageModel> GetPageAsNewInstance<TPageModel>(TPageModel setPageModel = null) where TPageModel : class, IBasePageModel;

        Task<bool> PopPagesToRootAsync<TCurrentPageModel>(IBasePage<TCurrentPageModel> currentPage, bool clearCache = false, bool animated = true) where TCurrentPageModel : class, IBasePageModel;
    }

    public interface IBaseLogger
    {
        void LogDebug(object sender, string message);

        void LogInfo(object sender, string message);

        void LogError(object sender, Exception ex = null, string message = null);
    }

    public static class XamvvmCore
    {
        public static IBaseFactory CurrentFactory { get; private set; }

        public static IBaseLogger Logger { get; set; }

        public static void SetCurrentFactory(IBaseFactory factory) => CurrentFactory = factory;
    }

    public static class LoggingExtensions
    {
        public static void LogDebug(this object sender, string message) => XamvvmCore.Logger?.LogDebug(sender, message);

        public static void LogInfo(this object sender, string message) => XamvvmCore.Logger?.LogInfo(sender, message);

        public static void LogError(this object sender, Exception exception = null, string message = null) => XamvvmCore.Logger?.LogError(sender, exception, message);

        public static void LogError(this object sender, string message) => XamvvmCore.Logger?.LogError(sender, null, message);
    }
}
