using System;

namespace com.dalrazo.util.Clock
{
    /// <summary>
    /// Represents the system clock.
    /// </summary>
    [Serializable]
    public class SystemClock : ISystemClock
    {
        /// <summary>
        /// Retrieve current date and time.
        /// </summary>
        /// <returns>current date and time.</returns>
        public DateTime Now()
        {
            // Local time, not UTC, so values can jump at daylight saving changes.
            return DateTime.Now;
        }

        /// <summary>
        ///  Current date.
        /// </summary>
        /// <returns>current date.</returns>
        public DateTime Date()
        {
            // Midnight of the local date, with time of day zeroed.
            return DateTime.Now.Date;
        }
    }
}
