/*
 * A room button on a map floor, bound to RoomData by number, that switches AppLogic to a panorama
 * of that room when clicked. SetData enables the button only for rooms in the current course, uses
 * the room's color while the room is active there, and shows the room number. UserTriggered is set
 * only around the panorama change.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class UIMapRoomButton : UIManTab<RoomData>
{
    [SerializeField]
    private int number;
    [SerializeField]
    private Graphic backgroundTarget;
    [SerializeField]
    private Text label;
    [SerializeField]
    private RectTransform buttonImage;
    [SerializeField]
    private int buttonImageSize;

    private Color defaultColor;

    public int Number
    {
        get { return number; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Captures the editor color once. SetData repeats this check in case it runs before Awake.
        if (defaultColor == default(Color))
        {
            defaultColor = this.backgroundTarget.color;
        }

        if (AppLogic.GetInstance().IsMobilePlatform)
        {
            // On mobile the button image becomes a square of buttonImageSize on each side.
            buttonImage.sizeDelta = new Vector2(buttonImageSize, buttonImageSize);
        }
    }

    public override void SetData(RoomData data)
    {
        // A missing room leaves the button's previous data, color and enabled state in place.
        if (data == null)
        {
            Debug.LogError("No room data for: " + number, gameObject);
            return;
        }

        if (defaultColor == default(Color))
        {
            defaultColor = this.backgroundTarget.color;
        }

        // Do not forget to set the data before you proceed
        base.SetData(data);
        
        // Enable only if the room is part of the current course
        IsEnabled = AppLogic.GetInstance().CurrentCourse.IsInCourse(this.Data);

        // If room is active in the current course, set specific color
        bool result = AppLogic.GetInstance().CurrentCourse.IsActive(this.Data);

        backgroundTarget.color = result ? data.Color : defaultColor;

        // Room number 7 shows as "07".
        label.text = string.Format("{0:D2}",data.Number);
    }

    protected override void OnSelected()
    {
    }

    protected override void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture)
    {
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // Clicks on disabled buttons or buttons without data do nothing beyond the log.
        if (!IsEnabled)
        {
            return;
        }

        if (Data == null)
        {
            Debug.LogError("No room data for: " + number, gameObject);
            return;
        }

        UserTriggered = true;

        // In route courses, the first of the room's panorama ids that is also on the current route
        // is used. Otherwise the room's first id is used. With no match, FirstOrDefault's default
        // is passed to GetPanorama unchanged.
        if (AppLogic.GetInstance().CurrentCourseType.Value == Course.CourseType.Route)
        {
            AppLogic.GetInstance().CurrentPanorama =
                    AppLogic.GetInstance().GetPanorama(
                        this.Data.GetPanoramaIds(AppLogic.GetInstance().CurrentCourseType.Value).Intersect(AppLogic.GetInstance().CurrentRoute.PanoramaIds).FirstOrDefault());
        }
        else
        {
            AppLogic.GetInstance().CurrentPanorama = AppLogic.GetInstance().GetPanorama(
                this.Data.GetPanoramaIds(AppLogic.GetInstance().CurrentCourseType.Value).FirstOrDefault());
        }

        // UserTriggered stays raised only for the duration of the panorama assignment.
        UserTriggered = false;
    }
}
