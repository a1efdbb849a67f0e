/*
 * Location contract: listeners subscribe and unsubscribe asynchronously, while position changes
 * and errors arrive as events carrying the Geolocator plugin's argument types.
 */
using System;
using System.Threading.Tasks;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using Plugin.Geolocator.Abstractions;

namespace WelvoTec.WelneNor.CrossPlatform.Location
{
    public interface ILocationBroker
    {
        event EventHandler<PositionEventArgs> PositionChanged;
        event EventHandler<PositionErrorEventArgs> PositionError;
        Task Subscribe(IBaseLocationListener listener);
        Task Unsubscribe(IBaseLocationListener listener);
    }
}
