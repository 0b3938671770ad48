using System.Collections.Generic;

/// <summary>
/// An event for AnalyticsProxy, with its parameters; a key given again replaces its value.
/// </summary>
[System.Serializable]
public class AnalyticsEvent
{
    public string name;
    public bool timed;
    public Dictionary<string, object> parameters = new Dictionary<string, object>();

    public AnalyticsEvent(string name, bool timed)
    {
        this.name = name;
        this.timed = timed;
    }

    public void AddParameter(string key, object value)
    {
        parameters[key] = value;
    }
}
