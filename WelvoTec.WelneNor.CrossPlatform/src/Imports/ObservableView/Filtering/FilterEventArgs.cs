using System;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Filtering
{
    /// <summary>
    /// A handler sets IsAllowed to false to keep the item out of the view.
    /// </summary>
    public class FilterEventArgs<T> : EventArgs
    {
        public FilterEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; }

        public bool IsAllowed { get; set; } = true;
    }
}
