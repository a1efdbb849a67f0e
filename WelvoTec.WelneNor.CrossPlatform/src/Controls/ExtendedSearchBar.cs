namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    using System;
    using Xamarin.Forms;

    /// <summary>
    /// Custom search bar control
    /// </summary>
    public class ExtendedSearchBar : SearchBar
    {
        /// <summary>
        /// A public delegate field rather than an event, so any holder can replace or clear the
        /// whole handler list, not only add to it.
        /// </summary>
        public EventHandler OnFocusOnSearch;

        /// <summary>
        /// Panel should be focus
        /// </summary>
        public static BindableProperty ShouldFocusAtStartProperty =
            BindableProperty.Create(nameof(ShouldFocusAtStart), typeof(bool), typeof(ExtendedSearchBar), true);

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedSearchBar"/> class.
        /// </summary>
        public ExtendedSearchBar()
        {
        }

        /// <summary>
        /// Clears the handler when the finalizer runs; it does nothing to release the handlers
        /// while the search bar is still reachable.
        /// </summary>
        ~ExtendedSearchBar()
        {
            this.OnFocusOnSearch = null;
        }

        /// <summary>
        /// Gets or sets a value indicating whether panel should be focus
        /// </summary>
        public bool ShouldFocusAtStart
        {
            // Defaults to true, so the bar asks for focus on start unless a page sets this to
            // false.
            get => (bool)GetValue(ShouldFocusAtStartProperty);
            set => SetValue(ShouldFocusAtStartProperty, value);
        }

        /// <summary>
        /// Method to focus on search box
        /// </summary>
        public void FocusOnSearch()
        {
            // Invokes with a null sender and null args, so subscribers must not rely on either.
            this.OnFocusOnSearch?.Invoke(null, null);
        }
    }
}
