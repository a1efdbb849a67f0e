/*
 * Event data that carries a single value, such as the newly selected map annotation.
 */
using System;

namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    public class MapEventArgs<T> : EventArgs
    {
        public MapEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
