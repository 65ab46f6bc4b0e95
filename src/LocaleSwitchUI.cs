/*
 * Switches LocaleManager to one configured culture when this UI element is clicked. Start resolves
 * the serialized culture to the loaded CultureInfo with the same Name, at once if loading is done
 * or else when OnLoadCompleted fires.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class LocaleSwitchUI : MonoBehaviour, IPointerClickHandler
{
    private LocaleManager localeManager;

    [HideInInspector]
    [SerializeField]
    public CultureData culture;
    private System.Globalization.CultureInfo cultureInfo;

    #region Unity Callbacks

    protected virtual void Start()
    {
        localeManager = LocaleManager.GetInstance(gameObject);
        if (localeManager.Loaded)
        {
            // The handler never reads its sender, so null is passed.
            localeManager_OnLoaded(null);
        }
        else
        {
            localeManager.OnLoadCompleted += new LoaderHandler(localeManager_OnLoaded);
        }
    }

    #endregion Unity Callbacks

    #region Private Methods

    private void localeManager_OnLoaded(ILoader sender)
    {
        localeManager.OnLoadCompleted -= localeManager_OnLoaded;
        // Stays null when the configured culture is not loaded, which makes clicks do nothing.
        cultureInfo = localeManager.AvailableCultures.FirstOrDefault(c => c.Name.Equals(culture.CultureInfo.Name));
    }

    #endregion

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored before loading finishes, when this culture is not loaded and when it
        // is already current.
        if (!localeManager.Loaded || cultureInfo == null || localeManager.CurrentCulture.Equals(cultureInfo)) return;
        localeManager.CurrentCulture = cultureInfo;
    }
}
