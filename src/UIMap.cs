/*
 * A map screen with floor tabs and room buttons, shown either docked in a default container or
 * full screen over the panorama. Toggle routes to Show or Hide. Full-screen mode reparents the
 * map, sets the floor scale to one, disables panorama input and shows with no animation. Windowed
 * mode animates with the window delay. AppLogic events keep the selected floor and room in step,
 * and each floor button's selection refills roomButtons through UpdateRooms. Selections after a
 * show are deferred by frames.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UIMap : UIBaseScreen
{
    [SerializeField]
    private RectTransform defaultContainer;
    [SerializeField]
    private RectTransform fullScreenContainer;
    [SerializeField]
    private RectTransform floorsContainer;
    [SerializeField]
    private RectTransform fullScreenWrapper;
    [SerializeField]
    private Button fullScreenCloseButton;
    [SerializeField]
    private RectTransform[] floorsTransforms;

    private Vector3 defaultFloorsScale;

    private List<UIMapRoomButton> roomButtons = new List<UIMapRoomButton>();
    private List<UIMapFloorButton> floorButtons = new List<UIMapFloorButton>();

    protected override void Awake()
    {
        base.Awake();

        // Saved so that windowed mode can restore this scale after full screen sets it to one.
        defaultFloorsScale = floorsContainer.localScale;
        
        // The close button always leaves through the full-screen path, which restores panorama
        // input and hides at once.
        fullScreenCloseButton.onClick.AddListener(() => { Hide(true, 0f); });

        AppLogic.GetInstance().OnFloorChanged += (FloorData floor) =>
        {
            // Finds the button already bound to the new floor. Floors that have no button are
            // ignored.
            var button = floorButtons.FirstOrDefault(f => f.Data != null && f.Data == floor);

            if (button != null)
            {
                if (floorButtons != null)
                {
                    // Every floor's room group is cleared first, then the floor group's index is
                    // reset to -1 before the new button is assigned.
                    floorButtons.ForEach(b => { b.Floor.SelectedIndex = -1; } );
                }
                button.Group.SelectedIndex = -1;
                button.Group.SelectedItem = button;
            }
        };
        
        AppLogic.GetInstance().OnRoomChanged += (RoomData room) =>
        { 
            var currentButton = roomButtons.FirstOrDefault(r => r.Data != null && r.Data == room);
            
            // The handler reacts only while the map is active in the hierarchy. The room selection
            // and the full-screen hide wait one frame.
            if (currentButton != null && gameObject.activeInHierarchy)
            {
                this.InvokeAfterFrames(() =>
                {
                    currentButton.Group.SelectedIndex = -1;
                    currentButton.Group.SelectedItem = currentButton;
                    Hide(true, 0f);
                }, 1);
            }
        };
        
        AppLogic.GetInstance().OnNavigationItemChanged += (NavigationChildItemData child) =>
        {
            // A null child is ignored. Otherwise room data is rebound, which refreshes each
            // button's enabled state and color for the current course.
            if (child == null)
            {
                return;
            }

            UpdateData();
        };
    }

    public void Toggle(bool fullScreen, bool visible)
    {
        // Uses the window's own animation time.
        Toggle(fullScreen, visible, Window.AnimTime);
    }
    
    public void Toggle(bool fullScreen, bool visible, float animTime)
    {
        if (visible)
        {
            Show(fullScreen, animTime);
            return;
        }

        Hide(fullScreen, animTime);
    }

    private void Show(bool fullScreen, float animTime)
    {
        // The wrapper, floor scale and parent are set before showing. Sibling index 0 puts the map
        // first under its new parent, so later siblings draw over it.
        fullScreenWrapper.gameObject.SetActive(fullScreen);
        floorsContainer.localScale = fullScreen ? Vector3.one : defaultFloorsScale;
        transform.SetParent(fullScreen ? fullScreenContainer : defaultContainer, false);
        transform.SetSiblingIndex(0);
        
        if (fullScreen)
        {
            // Full screen blocks panorama input and always shows with zero duration.
            InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = false;
            Show(0f);
        }
        else
        {
            // Windowed, over the time asked for (0 shows it at once).
            Show(animTime, Window.Delay);
        }
    }

    private void Hide(bool fullScreen, float animTime)
    {
        if (fullScreen)
        {
            // Reverses what the full-screen Show did: panorama input on, wrapper off, instant
            // hide. The floor scale and parent stay as they are until the next Show.
            InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = true;
            fullScreenWrapper.gameObject.SetActive(false);
            Hide(0f);
        }
        else
        {
            Hide(animTime, Window.Delay);
        }
    }

    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);

        // Floor buttons are collected again on every show and bound to AppLogic floors by their
        // number.
        floorButtons = GetComponentsInChildren<UIMapFloorButton>().ToList();

        foreach (var floorButton in floorButtons)
        {
            var data = AppLogic.GetInstance().GetFloor(floorButton.Number);
            floorButton.SetData(data);
        }

        // Floor selection is deferred one frame and room selection two frames, so the room step
        // runs after the floor step.
        this.InvokeAfterFrames(() =>
        {
            foreach (var floorButton in floorButtons)
            {
                var data = AppLogic.GetInstance().GetFloor(floorButton.Number);

                if (data == AppLogic.GetInstance().CurrentFloor)
                {
                    floorButton.Group.SelectedItem = floorButton;
                    break;
                }
            }
        }, 1);

        this.InvokeAfterFrames(() =>
        {
            var currentButton = roomButtons.FirstOrDefault(r => r.Data != null && r.Data == AppLogic.GetInstance().CurrentRoom);

            if (currentButton != null)
            {
                currentButton.Group.SelectedItem = currentButton;
            }
        }, 2);
    }

    public void UpdateRooms(UIMapFloorButton currentButton)
    {
        // Called by a floor button when it is selected. It replaces the room list with the active
        // room buttons under that floor's group and binds their data.
        roomButtons = currentButton.Floor.GetComponentsInChildren<UIMapRoomButton>().ToList();

        UpdateData();
    }

    private void UpdateData()
    {
        // Rooms are looked up by button number. For a missing room, SetData logs and leaves the
        // button unchanged.
        foreach (var roomButton in roomButtons)
        {
            var data = AppLogic.GetInstance().GetRoom(roomButton.Number);
            roomButton.SetData(data);
        }
    }
    
    private void OnEnable()
    {
        // One frame after enabling, the current room is reselected from the room list of the last
        // floor selection.
        this.InvokeAfterFrames(() =>
        {
            var currentButton = roomButtons.FirstOrDefault(r => r.Data != null && r.Data == AppLogic.GetInstance().CurrentRoom);

            if (currentButton != null)
            {
                currentButton.Group.SelectedItem = currentButton;
            }

        }, 1);

        if (AppLogic.GetInstance().IsMobilePlatform)
        {
            // On mobile, floors are restacked vertically from y = -10 in steps of 60, giving -10,
            // 50 and 110 for three floors.
            float position = -10f;

            floorsTransforms.ForEach((floorTransform) =>
            {
                floorTransform.localPosition = new Vector3(floorTransform.localPosition.x, position, floorTransform.localPosition.z);
                position += 60f;
            });
        }
    }
}
