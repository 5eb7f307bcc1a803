// Stand-in for the Amplitude analytics SDK (an analytics service, not rebuilt): nothing is sent;
// it keeps the events and user properties it is given once initialised and while not opted out,
// so that a run can read them. See README.md.
using System.Collections.Generic;
using UnityEngine;

public class Amplitude
{
    private static Amplitude instance;

    public static Amplitude Instance => instance ?? (instance = new Amplitude());

    /// <summary>
    /// The SDK's own debug output; the stand-in logs what it keeps either way.
    /// </summary>
    public bool logging;

    public string ApiKey { get; private set; }

    public bool OptOut { get; private set; }

    public readonly List<(string name, IDictionary<string, object> properties)> Events = new List<(string, IDictionary<string, object>)>();

    public readonly Dictionary<string, object> UserProperties = new Dictionary<string, object>();

    public void init(string apiKey)
    {
        ApiKey = apiKey;
        Log("init " + apiKey);
    }

    public void setOptOut(bool enabled)
    {
        OptOut = enabled;
    }

    public void logEvent(string eventName)
    {
        logEvent(eventName, null);
    }

    public void logEvent(string eventName, IDictionary<string, object> eventProperties)
    {
        if (OptOut || ApiKey == null)
        {
            return;
        }

        Events.Add((eventName, eventProperties));
        Log("event " + eventName);
    }

    public void setUserProperty(string property, object value)
    {
        if (OptOut || ApiKey == null)
        {
            return;
        }

        UserProperties[property] = value;
        Log("user property " + property + " = " + value);
    }

    private void Log(string message)
    {
        Debug.Log("Amplitude: " + message);
    }
}
