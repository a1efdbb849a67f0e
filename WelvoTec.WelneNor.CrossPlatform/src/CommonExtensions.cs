using System;
using System.Collections.Generic;
using System.Linq;

namespace WelvoTec.WelneNor.CrossPlatform
{
    /// <summary>
    /// Small helpers on framework types, in scope for all of the app's namespaces.
    /// </summary>
    public static class CommonExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Equal within a thousandth, so layout rounding noise does not count as a difference.
        /// </summary>
        public static bool AboutEqual(this double value, double other) => Math.Abs(value - other) < 0.001;

        /// <summary>
        /// The value nearest to target; the first of them on a tie.
        /// </summary>
        public static double FindClosest(this IEnumerable<double> values, double target) => values.OrderBy(x => Math.Abs(x - target)).First();
    }
}
