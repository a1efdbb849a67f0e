/*
 * Navigates between Xamvvm pages cached by the current factory, always starting from the current
 * page of the app's main NavigationPage. Show either refreshes the visible page in place or pushes
 * a cached one. ShowAsRoot pops back to the root and hands pages to a callback. ShowModal pushes a
 * modal navigation page and turns any failure into a false result.
 */
using System;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamvvm;
using Xamvvm.Forms;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Services
{
    public class XamvvmPresenter : IXamvvmPresenter
    {
        public async Task<bool> Show<TPageModel>(Action<TPageModel> createPage = null) where TPageModel : class, IBasePageModel
        {
            var newPage = XamvvmCore.CurrentFactory.GetPageFromCache<TPageModel>();

            var formsApp = (WelvotecFormsApp)WelvotecFormsApp.Current;

            //NOTE: if it's the same page don't re add it, just refresh it with new stuff
            var currentPage = (IBasePage<IBasePageModel>)((Xamarin.Forms.NavigationPage)formsApp.MainPage).CurrentPage;
            // When the model type matches, the page is already on top: it takes the cached page's
            // model and createPage runs on it, with nothing pushed. Otherwise createPage is passed
            // to a push from the current page model. MainPage must be a NavigationPage whose
            // current page implements IBasePage<IBasePageModel>, or the casts throw.
            if (currentPage.GetPageModel().GetType() == typeof(TPageModel))
            {
                currentPage.SetPageModel(newPage.GetPageModel());

                newPage.ExecuteOnPageModel((m) =>
                {
                    createPage?.Invoke(m);
                });
            }
            else
            {
                await currentPage.GetPageModel().PushPageFromCacheAsync(createPage);
            }
            return true;
        }

        public async Task<bool> ShowAsRoot<TPageModel, TActionableModel>(Action<TActionableModel, Page> createPage = null)
            where TPageModel : class, IBasePageModel
            where TActionableModel : class, IBasePageModel
        {
            var pageToPush = XamvvmCore.CurrentFactory.GetPageFromCache<TPageModel>() as Page;
            var rootPage = XamvvmCore.CurrentFactory.GetPageFromCache<TActionableModel>();

            var formsApp = (WelvotecFormsApp)WelvotecFormsApp.Current;

            var currentPage = (IBasePage<IBasePageModel>)((Xamarin.Forms.NavigationPage)formsApp.MainPage).CurrentPage;
            // This only pops to the root and pushes nothing. createPage receives the root page's
            // model and the TPageModel page, which is null if that cached page is not a Page.
            await XamvvmCore.CurrentFactory.PopPagesToRootAsync(currentPage);

            createPage?.Invoke(rootPage.GetPageModel(), pageToPush);

            return true;
        }

        public async Task<bool> ShowModal<TNavPageModel, TPageModel>(Action<TPageModel> createPage = null)
            where TNavPageModel : BasePageModelRxUI
            where TPageModel : BaseRxViewModel
        {
            try
            {
                // Make sure the interim page is added to the cache
                var newModel = XamvvmCore.CurrentFactory.GetPageFromCache<TPageModel>();
                var formsApp = (WelvotecFormsApp)WelvotecFormsApp.Current;
                var currentPage = (IBasePage<IBasePageModel>)((Xamarin.Forms.NavigationPage)formsApp.MainPage).CurrentPage;
                return await currentPage.GetPageModel().PushModalPageAsNewInstanceAsync<TNavPageModel, TPageModel>(createPage);
            }
            catch (Exception ex)
            {
                // Unlike the other two methods, any exception here, including a failed cast, is
                // logged and reported as false instead of propagating.
                this.LogError(ex, "XamvvmPresenter:ShowModal:\n" + ex.Message);
                return false;
            }
        }
    }
}
