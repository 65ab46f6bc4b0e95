/*
 * Keeps a table of cursor textures and hotspots and applies them through Unity's Cursor API. Init
 * picks the first definition flagged as default and applies it. Hover components then call
 * SetCursor with an owner object and an index, and RestoreCursor with the same object. Only the
 * recorded owner can restore, so a late exit from one object can't undo a cursor set since by
 * another.
 */
using System.Linq;
using UnityEngine;

public class CursorManager : Controller<CursorManager>
{
	[System.Serializable]
	public class CursorData
	{
		[SerializeField]
		private Texture2D cursor;
		[SerializeField]
		private Vector2 hotspot;
		[SerializeField]
		private bool isDefault;

		public Texture2D Cursor
		{
			get { return cursor; }
			set { cursor = value; }
		}

		public Vector2 Hotspot
		{
			get { return hotspot; }
			set { hotspot = value; }
		}

		public bool IsDefault
		{
			get { return isDefault; }
			set { isDefault = value; }
		}
	}

	[SerializeField]
	private CursorMode mode = CursorMode.ForceSoftware;

	[SerializeField]
	private CursorData[] definitions = new CursorData[0];

	private GameObject owner;
	private CursorData defaultCursor;

	#region Public methods
	public override void Init()
	{
		defaultCursor = definitions.FirstOrDefault(d => d.IsDefault);

		if (defaultCursor != null)
			SetCursor(defaultCursor);
		
		InitCompleted();
	}

	public override void Load()
	{
		base.Load();

		LoadCompleted();
	}

	public void SetCursor(GameObject owner, int index)
    {
        this.owner = owner;

        // An index past the end yields null, so an error is logged and the system cursor is
        // applied.
        CursorData data = (definitions.Length > index ? definitions[index] : null);

        if (data == null)
            Debug.LogErrorFormat("No cursor definition with index: {0}", index);
        
        SetCursor(data);
	}

	public bool RestoreCursor(GameObject target)
	{
		bool ownsCursor = OwnsCursor(target);

	    if (ownsCursor)
	    {
	        this.owner = null;
	        SetCursor(defaultCursor);
	    }

		return ownsCursor;
	}
	#endregion Public methods

	#region Private methods
	private bool OwnsCursor(GameObject target)
	{
		return owner == target;
	}

	private void SetCursor(CursorData data)
	{
		// A null texture passed to Cursor.SetCursor shows the system cursor, here with a zero
		// hotspot.
		Cursor.SetCursor(data != null ? data.Cursor : null, data != null ? data.Hotspot : Vector2.zero, mode);
	}
	#endregion Private methods
}
