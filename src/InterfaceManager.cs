using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Linq;

public class InterfaceManager : Controller<InterfaceManager>
{
	/// <summary>
	/// Assigning the canvas also collects every UIBaseScreen under it, inactive ones included.
	/// </summary>
	public new Canvas Canvas
	{
		get
		{
			return canvas;
		}
		set
		{
			canvas = value;
			screens = canvas.GetComponentsInChildren<UIBaseScreen>(true);
		}
	}
	[Header( "General" )]
	[Space]
	[SerializeField] private Canvas canvas;
	[SerializeField] private bool hideSplashAutomatically = true;
	// Get the screens so that here we can initialize them from here or not, and know when all are ready
	private UISplash splash;
	private UIBaseScreen[] screens;

	public bool HideSplashAutomatically
	{
		set
		{
			hideSplashAutomatically = value;
		}
	}

	public bool ScreensInitialized
	{
		get
		{
			// True for an empty screen list. screens stays null until a canvas is assigned.
			return screens.All( s => s.Window.Initialized );
		}
	}

	public override void Init()
	{
		// Cache canvas assignment methods
		Canvas = canvas;

		// Find splash
		splash = GetScreen<UISplash>();
		if ( splash )
		{
			// Make the splash start visible
			var splashWindow = splash.GetComponent<UIWindow>();
			// Set in Init, before Load starts waiting on the screens.
			splashWindow.StartsVisible = true;
		}

		InitCompleted();
	}

	public override void Load()
	{
		base.Load();

		StartCoroutine( WaitScreens() );
	}

	private IEnumerator WaitScreens()
	{
		// Polled once per frame until every screen's window reports Initialized.
		while ( !ScreensInitialized )
		{
			yield return null;
		}

		// Only change when the splahs isn't removed, allows setting scene state as not hidden
		if ( splash && hideSplashAutomatically )
		{
			ToggleSplash( false );
		}

		// LoadCompleted runs whether or not the splash was hidden.
		LoadCompleted();
	}

	public void ToggleSplash( bool visible )
	{
		// splash is null when no UISplash exists under the canvas.
		splash.Toggle( visible );
	}

	public U GetScreen<U>() where U : UIBaseScreen
	{
		return GetScreen<U>( null );
	}

	public U GetScreen<U>( string id ) where U : UIBaseScreen
	{
		var screens = GetScreens<U>();

		// A null or empty id returns the first screen of type U. Otherwise it returns the first
		// screen with an equal Id, or null.
		return string.IsNullOrEmpty( id ) ? screens.FirstOrDefault() :
			screens.FirstOrDefault( r => r.Id.Equals( id ) );
	}

	public U[] GetScreens<U>() where U : UIBaseScreen
	{
		return screens.OfType<U>().ToArray();
	}
}
