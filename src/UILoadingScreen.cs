/*
 * A loading splash that shows either an opaque or an overlay background, plus a label for percent
 * progress or free text. Show stores the mode before the base show so that ShowStarted can pick
 * the background.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadingScreen : UISplash
{
    public enum Mode
    {
        Opaque,
        Overlay,
    }

    [SerializeField]
    private GameObject background_01;
    [SerializeField]
    private GameObject background_02;

    private Mode currentMode;

    public void Show(Mode mode)
    {
        currentMode = mode;
        base.Show(0f); 
    }

    public void SetProgress(float progress)
    {
        Label.gameObject.SetActive(true);
        // The cast truncates, so a progress of 0.456 shows as "45%".
        Text = string.Format("{0}%", (int)(progress * 100f));
    }

    public void SetText(string text)
    {
        Label.gameObject.SetActive(true);
        Text = text;
    }

    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);
        background_01.gameObject.SetActive(currentMode == Mode.Opaque);
        background_02.gameObject.SetActive(currentMode == Mode.Overlay);
        // On each show the label starts hidden and empty until SetProgress or SetText turns it on.
        Label.gameObject.SetActive(false);
        Text = string.Empty;
    }
}
