// The analytics service is not rebuilt: this proxy writes each event and its parameters through Debug.Log.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Logs game events.
/// </summary>
public static class AnalyticsProxy
{
    public static void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        Write(eventName, parameters, false);
    }

    public static void LogEvent(AnalyticsEvent e)
    {
        Write(e.name, e.parameters, e.timed);
    }

    static void Write(string eventName, Dictionary<string, object> parameters, bool timed)
    {
        StringBuilder sb = new StringBuilder("Analytics event: ").Append(eventName);
        if (timed) sb.Append(" (timed)");
        if (parameters != null)
        {
            foreach (KeyValuePair<string, object> p in parameters)
            {
                sb.Append(", ").Append(p.Key).Append('=').Append(p.Value);
            }
        }
        Debug.Log(sb.ToString());
    }
}
