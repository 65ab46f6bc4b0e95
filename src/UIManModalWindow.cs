/*
 * A modal window that turns off panorama input when showing starts and turns it back on when
 * hiding starts.
 */
using UnityEngine;

public class UIManModalWindow : UIModalWindow
{
    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = false;
    }

    protected override void HideStarted(UIWindow sender)
    {
        base.HideStarted(sender);
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = true;
    }
}
