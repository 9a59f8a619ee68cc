/*
 * Logging contract with info, warning and error levels. Implementations are disposable.
 */
using System;

namespace com.dalrazo.util.Logging
{
    public interface ILogger : IDisposable
    {
        void LogInfo(string message);

        void LogWarning(string message);

        void LogError(string message);
    }
}
