using System;

namespace Helpers
{
    /// <summary>
    /// The caller's logger; a worker disposes the one it was given.
    /// </summary>
    public interface ILogger : IDisposable
    {
        void Info(string message);
        void Error(Exception ex, string message);
    }
}
