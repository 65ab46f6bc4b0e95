using System;

/// <summary>
/// What the hotspot card asks of the app: the current course and panorama, and sharing a POI's link.
/// </summary>
public interface IAppLogic
{
    Nullable<Course.CourseType> CurrentCourseType { get; }

    UInt32 CurrentPanoramaId { get; }

    UInt32 CurrentRouteId { get; }

    void ShareAppLink(uint panoramaId, PoiData poi);

    void ShareAppLink(uint routeId, uint panoramaId, PoiData poi);
}
