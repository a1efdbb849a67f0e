/*
 * Picks the footer template for favourite items flagged as group footers and the list item
 * template for all others.
 */
using Xamarin.Forms;

using WelvoTec.WelneNor.CrossPlatform.ViewModels;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public class FavouriteItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ListItemTemplate { set; get; }
        public DataTemplate GroupFooterTemplate { set; get; }

        /// <summary>
        /// Each item must be a FavouriteItemViewModel, because the cast throws for any other type.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => ((FavouriteItemViewModel)item).IsGroupFooter ? GroupFooterTemplate : ListItemTemplate;
    }
}
