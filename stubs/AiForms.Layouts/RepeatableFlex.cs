// Stand-in for AiForms.Layouts: RepeatableFlex, a FlexLayout that builds one child per ItemsSource item from
// ItemTemplate.
using System.Collections;
using Xamarin.Forms;

namespace AiForms.Layouts
{
    public class RepeatableFlex : FlexLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeatableFlex),
            propertyChanged: (bindable, oldValue, newValue) => ((RepeatableFlex)bindable).BuildChildren());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeatableFlex),
            propertyChanged: (bindable, oldValue, newValue) => ((RepeatableFlex)bindable).BuildChildren());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Rebuilds only when ItemsSource or ItemTemplate is set; unlike the library, items added
        /// to or removed from the collection change nothing here.
        /// </summary>
        void BuildChildren()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
