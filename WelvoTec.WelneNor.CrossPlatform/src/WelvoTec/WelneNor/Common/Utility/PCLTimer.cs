using System;
using System.Threading;

namespace WelvoTec.WelneNor.Common.Utility
{
    /// <summary>
    /// Calls back after dueTime and then every period; Timeout.Infinite stops it.
    /// </summary>
    public class PCLTimer
    {
        private readonly Timer _timer;

        public PCLTimer(TimerCallback callback, object state, TimeSpan dueTime, TimeSpan period)
        {
            _timer = new Timer(callback, state, dueTime, period);
        }

        public void Change(TimeSpan dueTime, TimeSpan period)
        {
            _timer.Change(dueTime, period);
        }
    }
}
