using System;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// Carries the item that a repeated view was created for or acted on.
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }
}
