/*
 * Location listener whose Start and Stop control the PositionChanged and PositionError events,
 * while GetPositionAsync fetches a single position on request.
 */
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IBaseLocationListener
    {
        event EventHandler<PositionEventArgs> PositionChanged;

        event EventHandler<PositionErrorEventArgs> PositionError;

        Task Start();

        Task Stop();

        /// <summary>
        /// By default the request is not high accuracy and the result is not put in the cache.
        /// </summary>
        Task<Position> GetPositionAsync(bool highAccuracy = false, CancellationToken token = default, bool putInCache = false);
    }
}
