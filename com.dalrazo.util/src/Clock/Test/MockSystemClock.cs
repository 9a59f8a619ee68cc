/*
 * Fake clock whose Now returns the start time plus one second per earlier call: start, then
 * start+1s, start+2s, and so on.
 */
using System;

namespace com.dalrazo.util.Clock.Test
{
    public class MockSystemClock : ISystemClock
    {
        private DateTime _now;
        private int _callCount;

        public MockSystemClock(DateTime expectedTime)
        {
            _now = expectedTime;
        }

        #region ISystemClock Members

        public DateTime Now()
        {
            return _now.AddSeconds(_callCount++);
        }

        #endregion
    }
}
