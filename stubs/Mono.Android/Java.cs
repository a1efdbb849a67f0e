// Stand-in for Mono.Android's Java binding layer (Java.Lang, Java.Util, Android.Runtime): plain .NET objects
// with no Java peer behind them.
using System;

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject, IDisposable
    {
        public Object()
        {
        }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public void Dispose() => Dispose(true);

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface ICharSequence : Android.Runtime.IJavaObject
    {
    }

    public sealed class String : Object, ICharSequence
    {
        /// <summary>
        /// The string is dropped here, where Mono.Android's Java.Lang.String wraps a Java string
        /// holding that value.
        /// </summary>
        public String(string value)
        {
        }
    }

    public sealed class Class : Object
    {
        Class(Type type) => Type = type;

        /// <summary>
        /// The .NET type the class stands for.
        /// </summary>
        public Type Type { get; }

        public static Class FromType(Type type) => new Class(type);
    }

    public sealed class Integer : Object
    {
        readonly int _value;

        public Integer(int value) => _value = value;

        public int IntValue() => _value;

        public static explicit operator int(Integer value) => value._value;

        public static explicit operator Integer(int value) => new Integer(value);
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }

        /// <summary>
        /// The device's language; an Australian English phone unless the host or a test sets another.
        /// </summary>
        public static Locale Default { get; set; } = new Locale("en", "AU");

        public string Language { get; }
        public string Country { get; }

        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer,
        TransferLocalRef,
        TransferGlobalRef
    }

    public interface IJavaObject
    {
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        /// <summary>
        /// Always null in this stub, since nothing sets it; in Mono.Android it carries the
        /// exception being raised.
        /// </summary>
        public Exception Exception { get; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
    }

    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => (T)instance;
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
