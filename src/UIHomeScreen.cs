/*
 * Home screen with two buttons. One hides this screen and shows the app's free course. The other
 * launches another application through ApplicationCheckerPlugin if it is installed, and otherwise
 * starts its installation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIHomeScreen : UIBaseScreen
{

    [SerializeField]
    private Button button;
    [SerializeField]
    private Button openAppButton;
    /// <summary>
    /// Created once in Awake and reused for every press of the open-app button.
    /// </summary>
    Man.Plugins.ApplicationCheckerPlugin applicationCheckerPlugin;

    protected override void Awake()
    {
        base.Awake();

        applicationCheckerPlugin = new Man.Plugins.ApplicationCheckerPlugin();

        button.onClick.AddListener(()=>
            {
                this.Hide();
                AppLogic.Instance.FreeCourse.Show();
            });

        openAppButton.onClick.AddListener(()=>
        {
            if (applicationCheckerPlugin.IsApplicationInstalled())
                applicationCheckerPlugin.LaunchApplication();
            else
                applicationCheckerPlugin.InstallApplication();
        });
    }
}
