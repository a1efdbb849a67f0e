using System;
using System.Threading.Tasks;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.Pages;
using WelvoTec.WelneNor.CrossPlatform.Properties;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;

namespace Xamvvm
{
    public static class XamvvmExtensions
    {
        #region Push Modal extensions

        /// <summary>
        /// Creates a new instance <see cref="IBasePage{TPageModelTo}"/>
        /// before pushing it as a modal page onto the navigation stack.
        /// </summary>
        /// <typeparam name="TNavPageModel">A <see cref="IBasePageModel"/>
        /// to initialize a new navigation stack with</typeparam>
        /// <typeparam name="TPageModel"></typeparam>
        /// <param name="pageModel">This <see cref="IBasePageModel"/> will
        /// be used to call PushModalPageAsync</param>
        /// <param name="executeOnModal">Action that will be performed on
        /// the <see cref="TPageModel"/> pushed as a modal. Will be executed
        /// before pushing the supplied <see cref="IBasePage{TPageModelTo}"/>
        /// modal page.
        /// </param>
        public static async Task<bool> PushModalPageAsNewInstanceAsync<TNavPageModel, TPageModel>(
            this IBasePageModel pageModel,
            Action<TPageModel> executeOnModal = null)
            where TNavPageModel : BasePageModelRxUI
            where TPageModel : BaseRxViewModel
        {
            // The new page is expected to be a NavigationPage whose current page is a
            // BaseRxContentPage<TPageModel>. Otherwise vm is null, executeOnModal is skipped and
            // the page is still pushed.
            var page = pageModel.GetPageAsNewInstance<TNavPageModel>();
            var navPage = page as NavigationPage;
            var modalPage = navPage?.CurrentPage as BaseRxContentPage<TPageModel>;

            var vm = modalPage?.GetPageModel();
            if (vm != null)
            {
                // A failing executeOnModal is only logged, so the modal is pushed even if its view
                // model was left half prepared.
                try
                {
                    executeOnModal?.Invoke(vm);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, Resource.Error_PageModelExecutionOnPushToModal, vm?.GetType()?.Name);
                }
            }

            return await pageModel.PushModalPageAsync(page);
        }

        /// <summary>
        /// Creates a new instance <see cref="IBasePage{TPageModelTo}"/>
        /// before pushing it as a modal page onto the navigation stack.
        /// </summary>
        /// <typeparam name="TNavPageModel">A <see cref="IBasePageModel"/>
        /// to initialize a new navigation stack with</typeparam>
        /// <typeparam name="TPageModel"></typeparam>
        /// <param name="pageModel">This <see cref="IBasePageModel"/> will
        /// be used to call PushModalPageAsync</param>
        /// <param name="postAppearingInit">Action that will be performed on
        /// the <see cref="TPageModel"/> pushed as a modal. Will be executed
        /// after pushing the supplied <see cref="IBasePage{TPageModelTo}"/>
        /// modal page.
        /// </param>
        /// <param name="preAppearingInit">Action that will be performed on
        /// the <see cref="TPageModel"/> pushed as a modal. Will be executed
        /// before pushing the supplied <see cref="IBasePage{TPageModelTo}"/>
        /// modal page.
        /// </param>
        public static async Task<bool> PushModalPageAsNewInstanceAsync<TNavPageModel, TPageModel>(
            this IBasePageModel pageModel,
            Func<TPageModel, Task> postAppearingInit,
            Func<TPageModel, Task> preAppearingInit = null)
            where TNavPageModel : BasePageModelRxUI
            where TPageModel : BaseRxViewModel
        {
            // Same lookup as above; a mismatched page type skips preAppearingInit but still
            // pushes.
            var page = pageModel.GetPageAsNewInstance<TNavPageModel>();
            var navPage = page as NavigationPage;
            var modalPage = navPage?.CurrentPage as BaseRxContentPage<TPageModel>;

            var vm = modalPage?.GetPageModel();
            if (vm != null)
            {
                try
                {
                    // Awaited before the push so the view model is ready before it appears. The ??
                    // covers both a null delegate and a delegate that returns a null task.
                    await (preAppearingInit?.Invoke(vm) ?? Task.CompletedTask);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, Resource.Error_PageModelExecutionOnPushToModal, vm?.GetType()?.Name);
                }
            }

            var result = await pageModel.PushModalPageAsync(page);

            // postAppearingInit runs only after a successful push. Unlike preAppearingInit it is
            // not guarded by vm, so it receives null when the page lookup failed.
            if (result)
            {
                try
                {
                    await (postAppearingInit?.Invoke(vm) ?? Task.CompletedTask);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, Resource.Error_PageModelExecutionPostPushToModal, vm?.GetType()?.Name);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new instance <see cref="IBasePage{TPageModelTo}"/>
        /// before pushing it as a modal page onto the navigation stack.
        /// </summary>
        /// <typeparam name="TNavPageModel">A <see cref="IBasePageModel"/>
        /// to initialize a new navigation stack with</typeparam>
        /// <typeparam name="TPageModel"></typeparam>
        /// <param name="pageModel">This <see cref="IBasePageModel"/> will
        /// be used to call PushModalPageAsync</param>
        /// <param name="postAppearingInit">Action that will be performed on
        /// the <see cref="TPageModel"/> pushed as a modal. Will be executed
        /// after pushing the supplied <see cref="IBasePage{TPageModelTo}"/>
        /// modal page.
        /// </param>
        /// <param name="preAppearingInit">Action that will be performed on
        /// the <see cref="TPageModel"/> pushed as a modal. Will be executed
        /// before pushing the supplied <see cref="IBasePage{TPageModelTo}"/>
        /// modal page.
        /// </param>
        public static async Task<bool> PushModalPageAsNewInstanceAsync<TNavPageModel, TPageModel>(
            this IBasePageModel pageModel,
            Func<TPageModel, Task> postAppearingInit,
            Action<TPageModel> preAppearingInit)
            where TNavPageModel : BasePageModelRxUI
            where TPageModel : BaseRxViewModel
        {
            // Same flow as the overload above, but with a synchronous preAppearingInit that is
            // required rather than optional.
            var page = pageModel.GetPageAsNewInstance<TNavPageModel>();
            var navPage = page as NavigationPage;
            var modalPage = navPage?.CurrentPage as BaseRxContentPage<TPageModel>;

            var vm = modalPage?.GetPageModel();
            if (vm != null)
            {
                try
                {
                    preAppearingInit?.Invoke(vm);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, Resource.Error_PageModelExecutionOnPushToModal, vm?.GetType()?.Name);
                }
            }

            // The push follows as soon as the synchronous action returns, so anything it started
            // asynchronously may still be running.
            var result = await pageModel.PushModalPageAsync(page);

            // As above, postAppearingInit runs only when the push returns true and may receive a
            // null vm.
            if (result)
            {
                try
                {
                    await (postAppearingInit?.Invoke(vm) ?? Task.CompletedTask);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, Resource.Error_PageModelExecutionPostPushToModal, vm?.GetType()?.Name);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new new instance or grabs a cached instance of the
        /// corresponding <see cref="IBasePage{TPageModelTo}"/> for the
        /// supplied <see cref="TNavPageModel"/> to push modally as a new
        /// navigation root page.
        /// </summary>
        /// <typeparam name="TNavPageModel">A <see cref="IBasePageModel"/>
        /// to initialize a new navigation stack with.</typeparam>
        /// <typeparam name="TPageModel"></typeparam>
        /// <param name="pageModel">This <see cref="IBasePageModel"/> will
        /// be used to call PushModalPageAsync</param>
        /// <param name="executeOnModal">Action that will be performed on
        /// the <see cref="TPageModel"/> pushed as a modal. Will be executed
        /// before pushing the supplied <see cref="IBasePage{TPageModelTo}"/>
        /// modal page.
        /// </param>
        public static async Task<bool> PushModalPageFromCacheAsync<TNavPageModel, TPageModel>(
            this IBasePageModel pageModel,
            Action<TPageModel> executeOnModal)
            where TNavPageModel : BasePageModelRxUI
            where TPageModel : BaseRxViewModel
        {
            // The page comes from a cache, so executeOnModal can run on a view model that has been
            // shown before and may still hold its earlier state.
            var page = pageModel.GetPageFromCache<TNavPageModel>();
            var navPage = page as NavigationPage;
            var modalPage = navPage?.CurrentPage as BaseRxContentPage<TPageModel>;

            var vm = modalPage?.GetPageModel();
            if (vm != null)
            {
                try
                {
                    executeOnModal?.Invoke(vm);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, Resource.Error_PageModelExecutionOnPushToModal, vm?.GetType()?.Name);
                }
            }

            // Unlike the new-instance overloads there is no post-push step; the push result is
            // returned as given.
            return await pageModel.PushModalPageAsync(page);
        }

        #endregion Push Modal extensions
    }
}
