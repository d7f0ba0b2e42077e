/*
 * Logs named events, optionally with string key-value parameters, and view events by name.
 */
using System.Collections.Generic;

namespace MiroLor.Blitz
{
    public interface IServiceAnalytics
    {
        void LogEvent(string name);
        void LogEvent(string name, Dictionary<string, string> dict);
        void ViewEvent(string name);
    }
}
