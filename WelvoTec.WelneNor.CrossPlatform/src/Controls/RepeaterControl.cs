/*
 * Lays out one child view per item of ItemsSource, each built from ItemTemplate or from the
 * template a selector picks for that item. Setting either the source or the template rebuilds
 * every child, but only once both are non-null, so they can be assigned in any order. ItemWidth,
 * with -1 meaning none, goes to existing children when it changes and to each newly built child.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    public class RepeaterControl : StackLayout
    {
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
           nameof(ItemTemplate),
           typeof(DataTemplate),
           typeof(RepeaterControl),
           propertyChanged: OnItemTemplateChanged);

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
          nameof(ItemsSource),
          typeof(IEnumerable<object>),
          typeof(RepeaterControl),
          propertyChanged: OnItemsSourceChanged);

        /// <summary>
        /// -1 marks no width; any other value becomes each child's WidthRequest.
        /// </summary>
        public static readonly BindableProperty ItemWidthProperty = BindableProperty.Create(
          nameof(ItemWidth),
          typeof(double),
          typeof(RepeaterControl),
          -1d,
          propertyChanged: OnItemWidthChanged);

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public double ItemWidth
        {
            get => (double)GetValue(ItemWidthProperty);
            set => SetValue(ItemWidthProperty, value);
        }

        private static void OnItemTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RepeaterControl repeaterControl = (RepeaterControl)bindable;

            // A null template leaves the current children in place rather than clearing them.
            if (newValue == null)
                return;

            repeaterControl.PopulateItems();
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RepeaterControl repeaterControl = (RepeaterControl)bindable;
            // Unlike a null template, a null source removes every child.
            if (newValue == null)
            {
                repeaterControl.Children.Clear();
                return;
            }

            repeaterControl.PopulateItems();
        }

        private static void OnItemWidthChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RepeaterControl repeaterControl = (RepeaterControl)bindable;
            // Resetting to -1 returns early, so children keep the width they were last given.
            if (newValue == null || Equals((double)newValue, -1d))
                return;

            foreach (View child in repeaterControl.Children)
                child.WidthRequest = (double)newValue;

            repeaterControl.UpdateChildrenLayout();
        }

        private void PopulateItems()
        {
            IEnumerable<object> itemsSource = this.ItemsSource;
            if (itemsSource == null || this.ItemTemplate == null)
                return;

            IList<View> children = this.Children;
            // Each rebuild throws away all old views and enumerates the source once; no view is
            // reused.
            children.Clear();

            foreach (var viewModel in itemsSource)
                children.Add(InflateView(viewModel));
        }

        private View InflateView(object viewModel)
        {
            // The template must produce a View; any other content fails this cast.
            View view = (View)RepeaterControl.CreateContent(this.ItemTemplate, viewModel, this);
            // The item becomes the view's BindingContext, so its bindings resolve against that
            // item.
            view.BindingContext = viewModel;
            if (!this.ItemWidth.Equals(-1d))
                view.WidthRequest = this.ItemWidth;
            return view;
        }

        public static object CreateContent(DataTemplate template, object item, BindableObject container)
        {
            // The selector is asked for each item together with the container, so items can get
            // different templates.
            if (template is DataTemplateSelector templateSelector)
                template = templateSelector.SelectTemplate(item, container);
            return template.CreateContent();
        }
    }
}
