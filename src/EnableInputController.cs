/*
 * Turns panorama input back on through the interface manager, and does nothing when no
 * InterfaceManager instance exists.
 */
using UnityEngine;

public class EnableInputController : MonoBehaviour {

    public void EnablePanoController()
    {
        if(Controller<InterfaceManager>.GetInstance() != null)
        {
            Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = true;
        }
    }
}
