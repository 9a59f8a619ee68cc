/*
 * Returns the current date and time through an interface that callers can implement.
 */
using System;

namespace com.dalrazo.util.Clock
{
    public interface ISystemClock
    {
        DateTime Now();
    }
}
