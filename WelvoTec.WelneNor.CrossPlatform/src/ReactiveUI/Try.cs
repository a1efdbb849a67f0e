using System;

namespace ReactiveUI
{
    /// <summary>
    /// The outcome of one attempt: either a value or the exception that ended it.
    /// </summary>
    public class Try<T>
    {
        private readonly T _value;
        private readonly Exception _error;

        private Try(T value, Exception error)
        {
            _value = value;
            _error = error;
        }

        public static Try<T> Create(T value) => new Try<T>(value, null);

        public static Try<T> Fail(Exception error) => new Try<T>(default(T), error);

        /// <summary>
        /// Calls exactly one of the two handlers and returns its result.
        /// </summary>
        public TResult Switch<TResult>(Func<T, TResult> onSuccess, Func<Exception, TResult> onError)
            => _error == null ? onSuccess(_value) : onError(_error);
    }
}
