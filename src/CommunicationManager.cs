/*
 * Bridges the Unity editor and the hosting web page. The page drives the editor through the
 * abstract overlay and load methods. The Notify methods report back by building a JavaScript call
 * on a "communication" object and running it through Application.ExternalEval. Payloads that are
 * not strings are serialized to JSON first, so rotation and position pairs reach the page as an
 * object whose "data" array holds start then end. Init and Load complete immediately, so the
 * manager has no loading work of its own.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public interface IPanoramaEditorCommunication
{
    void ShowOverlay();
    void HideOverlay();

    void LoadPanorama(string data);
    void LoadHotspots(string data);

    void NotifyInit();
    void NotifyHotspotAdd();
    void NotifyHotspotUpdate(IHotspot data);
    void NotifyHotspotRemove(uint index);
    void NotifySetRotations(RotationData start, RotationData end);
    void NotifySetPositions(PositionData start, PositionData end);
}

public abstract class CommunicationManager<T> : Controller<T>, IPanoramaEditorCommunication where T : Loader
{
    // Structures

    [Serializable]
    public class RotationsData
    {
        /// <summary>
        /// Start goes to index 0 and end to index 1 of the array serialized under "data".
        /// </summary>
        public RotationsData(RotationData start, RotationData end)
        {
            Data = new RotationData[] { start, end };
        }

        [JsonProperty(PropertyName = "data")]
        public RotationData[] Data { get; set; }
    }

    [Serializable]
    public class PositionsData
    {
        public PositionsData(PositionData start, PositionData end)
        {
            Data = new PositionData[] { start, end };
        }

        [JsonProperty(PropertyName = "data")]
        public PositionData[] Data { get; set; }
    }

    // Methods
    
    public abstract void ShowOverlay();
    public abstract void HideOverlay();

    public abstract void LoadPanorama(string data);
    public abstract void LoadHotspots(string data);
    
    // Callbacks

    public void NotifyInit()
    {
        Send("initCallback");
    }

    public virtual void NotifyHotspotAdd()
    {
        Send("addHotspotCallback");
    }

    public virtual void NotifyHotspotUpdate(IHotspot data)
    {
        Send("updateHotspotCallback", data);
    }

    public virtual void NotifyHotspotRemove(uint index)
    {
        // A uint has no implicit conversion to int, so this call binds to the object overload and
        // goes through JSON; index 3 makes the page run communication.removeHotspotCallback(3);.
        Send("removeHotspotCallback", index);
    }

    public void NotifySetRotations(RotationData start, RotationData end)
    {
        Send("setRotationsCallback", new RotationsData(start, end));
    }

    public void NotifySetPositions(PositionData start, PositionData end)
    {
        Send("setPositionsCallback", new PositionsData(start, end));
    }

    // Virtual

    public override void Init()
    {
        InitCompleted();
    }

    public override void Load()
    {
        base.Load();

        LoadCompleted();
    }

    // Helpers

    private void Send(string methodName, object value)
    {
        // JSON text is valid JavaScript literal syntax, so the serialized value becomes the call's
        // argument as it stands.
        Send(methodName, JsonConvert.SerializeObject(value));
    }

    private void Send(string methodName, int value)
    {
        Send(methodName, value.ToString());
    }

    /// <summary>
    /// The value is inserted verbatim, unquoted, so it must already be a JavaScript expression such
    /// as JSON text.
    /// </summary>
    private void Send(string methodName, string value)
    {
        var script = string.Format("communication.{0}({1});", methodName, value);

        Application.ExternalEval(script);
    }

    private void Send(string methodName)
    {
        var script = string.Format("communication.{0}();", methodName);

        Application.ExternalEval(script);
    }
}
