// Stands in for the Google Analytics for Unity plugin (GoogleAnalyticsV4, EventHitBuilder):
// nothing is sent; each session change and event hit is printed to Host.Out.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public string androidTrackingCode;
    public string IOSTrackingCode;
    public string otherTrackingCode;

    public void StartSession()
    {
        Host.Out.WriteLine("GA session start");
    }

    public void StopSession()
    {
        Host.Out.WriteLine("GA session stop");
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Host.Out.WriteLine(builder.label == null ? "GA event: {0}/{1}" : "GA event: {0}/{1}/{2}", builder.category, builder.action, builder.label);
    }
}

public class EventHitBuilder
{
    internal string category, action, label;

    public EventHitBuilder SetEventCategory(string c) { category = c; return this; }
    public EventHitBuilder SetEventAction(string a) { action = a; return this; }
    public EventHitBuilder SetEventLabel(string l) { label = l; return this; }
}
