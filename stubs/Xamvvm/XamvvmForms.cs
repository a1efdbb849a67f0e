// Stand-in for Xamvvm.Forms and Xamvvm.Forms.RxUI: the factory that pairs each page (IBasePage<T>)
// with its page model, keeps the page cache and the navigation page registrations, and pushes and
// pops pages for a page model; the ReactiveUI page model and page bases.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamvvm.Forms;

namespace Xamvvm.Forms
{
    public class XamvvmFormsFactory : IBaseFactory
    {
        readonly Application application;
        readonly Dictionary<Type, Func<Page>> navigationPages = new Dictionary<Type, Func<Page>>();
        readonly Dictionary<(Type, string), Page> cache = new Dictionary<(Type, string), Page>();
        readonly ConditionalWeakTable<object, Page> pages = new ConditionalWeakTable<object, Page>();

        public XamvvmFormsFactory(Application appInstance)
        {
            application = appInstance;
        }

        protected void RegisterNavigationPage(Type navigationPageModel, Func<Page> createPage) => navigationPages[navigationPageModel] = createPage;

        public IBasePage<TPageModel> GetPageAsNewInstance<TPageModel>(TPageModel setPageModel = null) where TPageModel : class, IBasePageModel
        {
            var page = navigationPages.TryGetValue(typeof(TPageModel), out var create) ? create() : (Page)XamvvmIoC.Resolve(PageType(typeof(TPageModel)));
            SetPageModel(page, setPageModel ?? XamvvmIoC.Resolve<TPageModel>());
            return (IBasePage<TPageModel>)page;
        }

        public IBasePage<TPageModel> GetPageFromCache<TPageModel>(TPageModel setPageModel = null, string cacheKey = null) where TPageModel : class, IBasePageModel
        {
            if (!cache.TryGetValue((typeof(TPageModel), cacheKey), out var page))
            {
                cache[(typeof(TPageModel), cacheKey)] = page = (Page)GetPageAsNewInstance(setPageModel);
            }
            else if (setPageModel != null)
            {
                SetPageModel(page, setPageModel);
            }

            return (IBasePage<TPageModel>)page;
        }

        public void SetPageModel(Page page, object pageModel)
        {
            page.BindingContext = pageModel;
            pages.AddOrUpdate(pageModel, page);
        }

        public Page GetPage(object pageModel) => pageModel != null && pages.TryGetValue(pageModel, out var page) ? page : null;

        public async Task<bool> PushPageAsync<TPageModel>(IBasePageModel currentPageModel, IBasePage<TPageModel> page, Action<TPageModel> executeOnPageModel,
            bool animated, bool modal = false, bool includeNavigation = false) where TPageModel : class, IBasePageModel
        {
            var currentPage = GetPage(currentPageModel);
            if (currentPage == null)
            {
                return false;
            }

            try
            {
                page.ExecuteOnPageModel(executeOnPageModel);
                var navigation = modal || includeNavigation ? application.MainPage.Navigation : currentPage.Navigation;
                await (modal ? navigation.PushModalAsync((Page)page, animated) : navigation.PushAsync((Page)page, animated));
                return true;
            }
            catch (Exception ex)
            {
                this.LogError(ex, $"Push of {page} failed");
                return false;
            }
        }

        public async Task<bool> PopPageAsync(IBasePageModel currentPageModel, bool modal, bool animated)
        {
            var currentPage = GetPage(currentPageModel);
            if (currentPage == null)
            {
                return false;
            }

            return (modal ? await application.MainPage.Navigation.PopModalAsync(animated) : await currentPage.Navigation.PopAsync(animated)) != null;
        }

        public async Task<bool> PopPagesToRootAsync<TCurrentPageModel>(IBasePage<TCurrentPageModel> currentPage, bool clearCache = false, bool animated = true)
            where TCurrentPageModel : class, IBasePageModel
        {
            var navigation = ((Page)currentPage).Navigation;
            var popped = navigation.NavigationStack.Skip(1).ToList();
            await navigation.PopToRootAsync(animated);
            foreach (var key in cache.Where(x => clearCache && popped.Contains(x.Value)).Select(x => x.Key).ToList())
            {
                cache.Remove(key);
            }

            return true;
        }

        static Type PageType(Type pageModel) => pageModel.Assembly.GetTypes()
            .FirstOrDefault(t => !t.IsAbstract && !t.ContainsGenericParameters && t.GetInterfaces().Contains(typeof(IBasePage<>).MakeGenericType(pageModel)))
            ?? throw new InvalidOperationException($"No page for {pageModel}");
    }
}

namespace Xamvvm
{
    public class XamvvmFormsRxUIFactory : XamvvmFormsFactory
    {
        public XamvvmFormsRxUIFactory(Application appInstance) : base(appInstance)
        {
        }

        public void RegisterNavigationPage<TNavPageModel>(Func<IBasePage<IBasePageModel>> initialPage) where TNavPageModel : class, IBasePageModel, INotifyPropertyChanged
            => RegisterNavigationPage(typeof(TNavPageModel), () => new BaseNavigationPageRxUI<TNavPageModel>((Page)initialPage()));
    }

    public class BasePageModelRxUI : ReactiveObject, IBasePageModel
    {
    }

    public interface IBasePageRxUI<TPageModel> : IBasePage<TPageModel>, IViewFor<TPageModel> where TPageModel : class, IBasePageModel, INotifyPropertyChanged
    {
    }

    public class BaseContentPageRxUI<TPageModel> : ReactiveContentPage<TPageModel>, IBasePageRxUI<TPageModel> where TPageModel : class, IBasePageModel, INotifyPropertyChanged
    {
    }

    public class BaseNavigationPageRxUI<TPageModel> : ReactiveNavigationPage<TPageModel>, IBasePageRxUI<TPageModel> where TPageModel : class, IBasePageModel, INotifyPropertyChanged
    {
        public BaseNavigationPageRxUI()
        {
        }

        public BaseNavigationPageRxUI(Page root) : base(root)
        {
        }
    }

    public static class PageExtensions
    {
        static XamvvmFormsFactory Factory => (XamvvmFormsFactory)XamvvmCore.CurrentFactory;

        public static IBasePage<TPageModel> GetPageAsNewInstance<TPageModel>(this object _, TPageModel setPageModel = null) where TPageModel : class, IBasePageModel
            => XamvvmCore.CurrentFactory.GetPageAsNewInstance(setPageModel);

        public static IBasePage<TPageModel> GetPageFromCache<TPageModel>(this IBasePageModel _, TPageModel setPageModel = null, string cacheKey = null) where TPageModel : class, IBasePageModel
            => XamvvmCore.CurrentFactory.GetPageFromCache(setPageModel, cacheKey);

        public static TPageModel GetPageModel<TPageModel>(this IBasePage<TPageModel> page) where TPageModel : class, IBasePageModel => ((Page)page).BindingContext as TPageModel;

        public static void SetPageModel<TPageModel>(this IBasePage<TPageModel> page, TPageModel pageModel) where TPageModel : class, IBasePageModel => Factory.SetPageModel((Page)page, pageModel);

        public static void ExecuteOnPageModel<TPageModel>(this IBasePage<TPageModel> page, Action<TPageModel> action) where TPageModel : class, IBasePageModel
            => action?.Invoke(page.GetPageModel());

        public static Task<bool> PushPageFromCacheAsync<TPageModel>(this IBasePageModel currentPageModel, Action<TPageModel> executeOnPageModel = null, string cacheKey = null,
            bool animated = true) where TPageModel : class, IBasePageModel
            => Factory.PushPageAsync(currentPageModel, XamvvmCore.CurrentFactory.GetPageFromCache<TPageModel>(cacheKey: cacheKey), executeOnPageModel, animated);

        /// <summary>With includeNavigation the page goes onto the application's main navigation, above the navigation the current page sits in.</summary>
        public static Task<bool> PushPageAsNewInstanceAsync<TPageModel>(this IBasePageModel currentPageModel, Action<TPageModel> executeOnPageModel = null, bool animated = true,
            bool includeNavigation = false) where TPageModel : class, IBasePageModel
            => Factory.PushPageAsync(currentPageModel, XamvvmCore.CurrentFactory.GetPageAsNewInstance<TPageModel>(), executeOnPageModel, animated, includeNavigation: includeNavigation);

        public static Task<bool> PushPageAsNewInstanceAsync<TPageModel>(this TPageModel currentPageModel, Action<TPageModel> executeOnPageModel = null, bool animated = true)
            where TPageModel : class, IBasePageModel
            => PushPageAsNewInstanceAsync<TPageModel>((IBasePageModel)currentPageModel, executeOnPageModel, animated);

        public static Task<bool> PushModalPageAsync<TPageModel>(this IBasePageModel currentPageModel, IBasePage<TPageModel> page, bool animated = true) where TPageModel : class, IBasePageModel
            => Factory.PushPageAsync(currentPageModel, page, null, animated, modal: true);

        public static Task<bool> PopPageAsync(this IBasePageModel currentPageModel, bool animated = true) => Factory.PopPageAsync(currentPageModel, false, animated);

        public static Task<bool> PopModalPageAsync(this IBasePageModel currentPageModel, bool animated = true) => Factory.PopPageAsync(currentPageModel, true, animated);

        public static Task<bool> PopPagesToRootAsync(this IBasePageModel currentPageModel, bool clearCache = false, bool animated = true)
            => Factory.PopPagesToRootAsync((IBasePage<IBasePageModel>)Factory.GetPage(currentPageModel), clearCache, animated);
    }
}
