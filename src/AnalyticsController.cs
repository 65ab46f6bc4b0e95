/*
 * Wraps a child Google Analytics component. On load it copies the platform tracking codes from the
 * configuration vars into the component and activates it. It then offers session start and stop
 * plus simple event logging, and it stops the session when this controller is destroyed.
 */
using UnityEngine;

public class AnalyticsController : Controller<AnalyticsController>
{
    
    #region Fields

    private GoogleAnalyticsV4 googleAnalytics;

    #endregion

    #region Constructors

    public AnalyticsController()
    {
    }

    #endregion

    #region Unity Callbacks

    protected override void Awake()
    {
        base.Awake();

        // The true argument lets this find the component even while its object is inactive, which
        // it may be until Setup activates it.
        googleAnalytics = GetComponentInChildren<GoogleAnalyticsV4>(true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        StopSession();
    }

    #endregion

    #region Initialization

    public override void Init()
    {
         InitCompleted();
    }

    #endregion

    #region Loadable

    public override void Load()
    {
        base.Load();
              
        Setup();
        LoadCompleted();
    }

    #endregion

    void Setup()
    {
        googleAnalytics.androidTrackingCode = (string)Config.GetInstance().GetVar("google_analytics_android_tracking_code");
        googleAnalytics.IOSTrackingCode = (string)Config.GetInstance().GetVar("google_analytics_ios_tracking_code");
        googleAnalytics.otherTrackingCode = (string)Config.GetInstance().GetVar("google_analytics_other_tracking_code");
         // Activated only after the codes are assigned, so anything the component runs on becoming
         // active already sees them.
         googleAnalytics.gameObject.SetActive(true);
    }

    public void StartSession()
	{
		googleAnalytics.StartSession();
	}

	public void StopSession()
	{
        googleAnalytics.StopSession();
    }

    public void LogEvent(string category,string action)
    {
        var eventBuilder = new EventHitBuilder();
        eventBuilder.SetEventCategory(category);
        eventBuilder.SetEventAction(action);
        googleAnalytics.LogEvent(eventBuilder);
    }

    /// <summary>
    /// Same as the two-argument form, but it also attaches a label to the event hit.
    /// </summary>
    public void LogEvent(string category, string action,string label)
    {
        var eventBuilder = new EventHitBuilder();
        eventBuilder.SetEventCategory(category);
        eventBuilder.SetEventAction(action);
        eventBuilder.SetEventLabel(label);
        googleAnalytics.LogEvent(eventBuilder);
    }


}
