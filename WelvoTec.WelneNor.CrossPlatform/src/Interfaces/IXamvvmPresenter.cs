/*
 * Navigation contract: each method selects a page model by type, accepts an optional callback
 * (null by default) to configure it, and returns a Task<bool>.
 */
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IXamvvmPresenter
    {
        Task<bool> Show<TPageModel>(System.Action<TPageModel> createPage = null) where TPageModel : class, IBasePageModel;
        /// <summary>
        /// The callback receives a model of the second type together with a Xamarin.Forms Page.
        /// </summary>
        Task<bool> ShowAsRoot<TPageModel, TActionableModel>(System.Action<TActionableModel, Page> createPage = null) where TPageModel : class, IBasePageModel where TActionableModel : class, IBasePageModel;
        /// <summary>
        /// Tighter constraints than the other methods: the outer type derives from
        /// BasePageModelRxUI and the callback's model from BaseRxViewModel.
        /// </summary>
        Task<bool> ShowModal<TNavPageModel, TPageModel>(System.Action<TPageModel> createPage = null) where TNavPageModel : BasePageModelRxUI where TPageModel : BaseRxViewModel;
    }
}
