/*
 * A floor tab on the map that marks whether it is the user's current floor and shows or hides that
 * floor's room group. Select shows a person icon on the current floor and an arrow on the others,
 * activates the room group and asks the parent UIMap to reload rooms. Unselect hides the group and
 * the arrow, but keeps the person icon on the current floor.
 */
using UnityEngine;
using System.Globalization;

public class UIMapFloorButton : UIFloorTab
{

    [SerializeField]
    private int number;
    [SerializeField]
    private UITabGroup floor;
    [SerializeField]
    private GameObject arrow;
    [SerializeField]
    private GameObject person;
    [SerializeField]
    private Color selectedColor;

    private UIMap map;

    public int Number
    {
        get { return number; }
    }
    
    public UITabGroup Floor
    {
        get { return floor; }
    }
    
    protected override void Awake()
    {
        base.Awake();
        // The parent map is found once, so the button must sit under a UIMap.
        map = GetComponentInParent<UIMap>();
    }

    public override void Select()
    {
        base.Select();

        // A null current floor counts as not current, so the arrow is shown.
        bool isCurrentFloor = AppLogic.GetInstance().CurrentFloor != null && AppLogic.GetInstance().CurrentFloor.Number == number; 
        arrow.SetActive(!isCurrentFloor);
        person.SetActive(isCurrentFloor);
        
        if (isCurrentFloor)
        {
            SetForeground(selectedColor);
        }
        
        floor.gameObject.SetActive(true);
        // This must follow activating the group, because inactive room buttons are not gathered.
        map.UpdateRooms(this);
    }

    public override void Unselect()
    {
        base.Unselect();

        bool isCurrentFloor = AppLogic.GetInstance().CurrentFloor != null && AppLogic.GetInstance().CurrentFloor.Number == number;
        arrow.SetActive(false);
        person.SetActive(isCurrentFloor);
        
        if (isCurrentFloor)
        {
            SetForeground(selectedColor);
        }

        floor.gameObject.SetActive(false);
    }

    protected override void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture)
    {
        if (Data == null)
        {
            // Without data it logs and skips the base culture update entirely.
            Debug.LogError("No floor data for: " + number, gameObject);
            return;
        }

        base.OnCultureChanged(sender, currentCulture);

        // The room group object takes this button's name, and the label text is upper-cased after
        // the base handler runs.
        floor.name = name;

        label.text = label.text.ToUpper();
    }

    protected override void OnSelected()
    {
    }
}
