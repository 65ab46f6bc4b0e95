/*
 * Sets a hover cursor on the shared CursorManager while the pointer is over this object. When the
 * pointer leaves or the object is disabled, it asks the manager to restore the default, which the
 * manager does only if this object still owns the cursor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CursorEnabler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	#region Private Variables
	[SerializeField]
	private int index;
	#endregion Private Variables

	#region Protected Variables
	protected Button button;
	#endregion Protected Variables

	#region Public Properties
	public int Index
	{
		get { return index; }
		set { index = value; }
	}
	#endregion Public Properties

	#region Protected properties
	/// <summary>
	/// True when there is no Button or the Button is interactable, so a disabled button leaves the
	/// current cursor alone on hover.
	/// </summary>
	protected virtual bool CursorCanBeEnabled
	{
		get { return !button || button.interactable; }
	}
	#endregion Protected properties
	
	#region Protected methods
	protected virtual void Awake()
	{
		button = GetComponent<Button>();
	}

	protected virtual void OnDisable()
	{
        // Disabling while hovered raises no pointer exit, so ownership is released here; the
        // instance check skips this when no manager instance is returned.
        if (Controller<CursorManager>.GetInstance())
    		TryToRestoreCursor();
	}

	public void OnPointerEnter(PointerEventData eventData)
    {
        // index picks an entry in CursorManager's definitions. This object becomes the cursor
        // owner, unless its button can't be used.
        if (CursorCanBeEnabled)
            Controller<CursorManager>.GetInstance().SetCursor(gameObject, index);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TryToRestoreCursor();
    }

	protected bool TryToRestoreCursor()
    {
        return Controller<CursorManager>.GetInstance().RestoreCursor(gameObject);
    }
	#endregion Protected methods
}
