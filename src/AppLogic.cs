/*
 * Loads the panorama viewer's content and tracks what the user is looking at. On Load it fetches a
 * token, panoramas, plain panoramas, showcases, navigation/floor/room/route data and POI types in
 * a fixed chain, then reads an app link (type, panorama, poi, route id) to open a free course or a
 * thematic route, or falls back to the home screen. The fetched lists are held here and searched
 * linearly by the Get* lookups. Setting CurrentPanorama updates the navigation child item, then
 * the room and its floor, raising each change event only when that value changes. Network failures
 * show a modal whose confirm button repeats the failed request.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Newtonsoft.Json;

using Facebook.Unity;

using Calsazo;
using Calsazo.Download;
using Calsazo.Social;
using Calsazo.Media;
using Calsazo.Media.Element;
using Calsazo.Media.Data;

/// <summary>
/// Singleton app logic; besides the loaded content it owns the current selection (navigation item,
/// floor, room, panorama, route, course) and the app-link parameters.
/// </summary>
public class AppLogic : BaseAppLogic<AppLogic>
{
	private NavigationChildItemData currentNavigationItem;
	private FloorData currentFloor;
	private RoomData currentRoom;
	private ManPanoramaData currentPanorama;
	private ThematicRouteData currentRoute;
	private Course currentCourse;

	[SerializeField]
	private bool debugMobile;
	[SerializeField]
	private bool showTutorial;
	[SerializeField]
	private bool debugFull;

	/// <summary>
	/// While any of these screens is showing or visible, Escape is left to them and the exit prompt
	/// in Update is not opened.
	/// </summary>
	[SerializeField]
	private List<UIBaseScreen> returnableScreens;
	[SerializeField]
	private PanoramaInputController inputController;

	/// <summary>
	/// Filled once by the RetrieveData chain (pois also grows in RetrievePois); every lookup
	/// returns the first match in list order.
	/// </summary>
	private readonly List<NavigationItemData> navigationItems = new List<NavigationItemData>();
	private readonly List<FloorData> floors = new List<FloorData>();
	private readonly List<RoomData> rooms = new List<RoomData>();
	private readonly List<ManPanoramaData> panoramas = new List<ManPanoramaData>();
	private readonly List<PanoramaPlainData> plainPanoramas = new List<PanoramaPlainData>();
	private readonly List<ShowcaseData> showcases = new List<ShowcaseData>();
	private readonly List<PoiData> pois = new List<PoiData>();
	private readonly List<ThematicRouteData> routes = new List<ThematicRouteData>();
	/// <summary>
	/// Receives the screen capture made by PlaceScreenShotAsync; HideScreenShot hides it and
	/// destroys its texture.
	/// </summary>
	[SerializeField]
	private RawImage loadPageBackgroundImage;

	public List<NavigationItemData> NavigationItems
	{
		get
		{
			return navigationItems;
		}
	}

	public List<FloorData> Floors
	{
		get
		{
			return floors;
		}
	}

	public List<ThematicRouteData> Routes
	{
		get
		{
			return routes;
		}
	}

	public NavigationChildItemData CurrentNavigationItem
	{
		get
		{
			return currentNavigationItem;
		}
		// Returns early on the same reference. Otherwise CurrentPanoramas is rebuilt from the
		// child item's panorama ids for the current course type before the event fires, so
		// handlers see the new list. A non-null value needs CurrentCourseType set, because .Value
		// is read. Example: ids [4, 7] give [GetPanorama(4), GetPanorama(7)]; an unknown id leaves
		// a null entry and logs an error.
		private set
		{
			if (currentNavigationItem == value)
				return;

			currentNavigationItem = value;
			
			CurrentPanoramas = currentNavigationItem != null ? GetPanoramas(currentNavigationItem.GetPanoramaIds(CurrentCourseType.Value)) : null;
			
			if (OnNavigationItemChanged != null)
				OnNavigationItemChanged(currentNavigationItem);
		}
	}

	/// <summary>
	/// Panoramas of the current navigation child item in course order, or null when there is no
	/// item.
	/// </summary>
	public ManPanoramaData[] CurrentPanoramas
	{
		get;
		private set;
	}

	public FloorData CurrentFloor
	{
		get
		{
			return currentFloor;
		}
		private set
		{
			if (currentFloor == value)
				return;

			currentFloor = value;

			if (OnFloorChanged != null)
				OnFloorChanged(currentFloor);
		}
	}

	public RoomData CurrentRoom
	{
		get
		{
			return currentRoom;
		}
		// Works out the floors of the old and new rooms and assigns CurrentFloor before storing
		// the room, so OnFloorChanged fires before OnRoomChanged. The analytics event uses the
		// room title in the default culture, whatever the current UI culture is.
		private set
		{
			if (currentRoom == value)
				return;

			var previousFloor = currentRoom != null ? GetFloor(currentRoom) : null;
			var currentFloor = value != null ? GetFloor(value) : null;

			if (previousFloor != currentFloor)
				CurrentFloor = currentFloor;

			currentRoom = value;

			if (currentRoom != null)
				Controller<AnalyticsController>.GetInstance().LogEvent(DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("analytics_room"), currentRoom.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().DefaultCulture]);

			if (OnRoomChanged != null)
				OnRoomChanged(currentRoom);
		}
	}

	public event Action<NavigationChildItemData> OnNavigationItemChanged;

	public event Action<FloorData> OnFloorChanged;

	public event Action<RoomData> OnRoomChanged;

	/// <summary>
	/// Arguments are (previous panorama, new panorama); either may be null.
	/// </summary>
	public event Action<ManPanoramaData, ManPanoramaData> OnPanoramaChanged;

	public ManPanoramaData CurrentPanorama
	{
		get
		{
			return currentPanorama;
		}
		// Order matters: the navigation item is updated first (which also rebuilds
		// CurrentPanoramas), then the room (which updates the floor), and only then is the
		// panorama stored and OnPanoramaChanged raised. So navigation, floor and room handlers
		// have already run when panorama handlers see the change. These lookups read currentCourse
		// and CurrentCourseType, so both must be set before a non-null panorama is assigned.
		set
		{
			if (currentPanorama == value)
				return;

			var previousNavigationItem = currentPanorama != null ? GetNavigationChildItem(currentPanorama) : null;
			var currentNavigationItem = value != null ? GetNavigationChildItem(value) : null;

			if (previousNavigationItem != currentNavigationItem)
				CurrentNavigationItem = currentNavigationItem;

			var previousRoom = currentPanorama != null ? GetRoom(currentPanorama) : null;
			var currentRoom = value != null ? GetRoom(value) : null;

			if (previousRoom != currentRoom)
				CurrentRoom = currentRoom;

			// Captured before the field is overwritten so the event can report both the old and
			// the new panorama.
			var previousPanorama = currentPanorama;
			currentPanorama = value;

			if (currentPanorama != null)
			{
				// Every panorama gets the media library as its context when it becomes current.
				currentPanorama.Context = Controller<MediaLibrary>.GetInstance();
			}

			if (OnPanoramaChanged != null)
				OnPanoramaChanged(previousPanorama, currentPanorama);
		}
	}

	/// <summary>
	/// Needs a current panorama. The setter writes Id on that panorama object; it does not select a
	/// different panorama.
	/// </summary>
	public override uint CurrentPanoramaId
	{
		get
		{
			return CurrentPanorama.Id;
		}
		set
		{
			CurrentPanorama.Id = value;
		}
	}

	/// <summary>
	/// Plain assignment: unlike the other selection setters, no event is raised.
	/// </summary>
	public ThematicRouteData CurrentRoute
	{
		get
		{
			return currentRoute;
		}
		set
		{
			if (currentRoute == value)
				return;

			currentRoute = value;
		}
	}

	/// <summary>
	/// Needs a current route; the setter writes Id on that route object.
	/// </summary>
	public override uint CurrentRouteId
	{
		get
		{
			return CurrentRoute.Id;
		}
		set
		{
			CurrentRoute.Id = value;
		}
	}

	/// <summary>
	/// Filled from the app link in PostProcessData and ProcessAppLinkFound, and set back to null by
	/// ProcessAppLinkNotFound.
	/// </summary>
	public uint? RouteId
	{
		get;
		private set;
	}

	public uint? PanoramaId
	{
		get;
		private set;
	}

	public uint? PoiId
	{
		get;
		set;
	}

	/// <summary>
	/// Created in Load with this object as owner; GoTo and the app-link handlers use them to move
	/// within a course or switch to it.
	/// </summary>
	public FreeCourse FreeCourse
	{
		get;
		private set;
	}

	public ThematicRoute ThematicRoute
	{
		get;
		private set;
	}

	/// <summary>
	/// Copies the course's Type into CurrentCourseType, or clears it to null when the course is
	/// cleared.
	/// </summary>
	public Course CurrentCourse
	{
		get
		{
			return currentCourse;
		}
		set
		{
			if (currentCourse == value)
				return;

			currentCourse = value;

			if (currentCourse != null)
				CurrentCourseType = currentCourse.Type;
			else
				CurrentCourseType = null;
		}
	}

	/// <summary>
	/// Can also be set without changing CurrentCourse, as ProcessAppLinkFree does, so it may
	/// disagree with CurrentCourse.Type.
	/// </summary>
	public override Course.CourseType? CurrentCourseType
	{
		get;
		protected set;
	}
	
	public bool IsMobilePlatform
	{
		get
		{
			return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		}
	}

	private bool isFirstLoadingPanorama = true;
	public bool IsFirstLoadingPanorama
	{
		get
		{
			return isFirstLoadingPanorama;
		}
		set
		{
			isFirstLoadingPanorama = value;
		}
	}

	/// <summary>
	/// Read again from the page URL each time it is accessed; see GetQueryParamsIsFullViewer.
	/// </summary>
	public bool IsFullViewer{
		get{
			return GetQueryParamsIsFullViewer();
		}
	}

	/// <summary>
	/// The Facebook controller is placed ahead of the download manager in the loader sequence only
	/// when it is available. This has to happen before Init starts the loaders.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake();

		if (FacebookController.IsAvailable)
		LoaderManager.GetInstance().InsertBefore(Controller<DownloadManager>.GetInstance(), Controller<FacebookController>.GetInstance());

		LoaderManager.GetInstance().Init();
	}

	/// <summary>
	/// Ignored until loading has completed. Resuming starts an analytics session and pausing stops
	/// it.
	/// </summary>
	private void OnApplicationPause (bool pause)
	{
		if (!Loaded)
			return;

		if (!pause)
			Controller<AnalyticsController>.GetInstance().StartSession();
		else
			Controller<AnalyticsController>.GetInstance().StopSession();
	}

	/// <summary>
	/// Unity reports the Android back button as Escape. Without an open returnable screen it asks
	/// to quit; the empty second callback makes cancel simply close the modal.
	/// </summary>
	private void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			var canBack = returnableScreens.Any((screen) => screen.Window.Status == UIWindow.State.Showing || screen.Window.Status == UIWindow.State.Visible);

			if (canBack)
				return;

			var message = DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("app_exit");
			
			Controller<InterfaceManager>.GetInstance().GetScreen<UIManModalWindow>().Show(message, () => 
	        {
	        	Application.Quit();
			}, () => { });
		}
	}

	/// <summary>
	/// Resets the tutorial flag, creates both course objects, starts analytics and subscribes to
	/// hotspot selection, then starts the data chain. Each call to Load adds another hotspot
	/// handler.
	/// </summary>
	public override void Load ()
	{
		base.Load();

		BaseTutorial.Completed = false;

		FreeCourse = new FreeCourse(this);
		ThematicRoute = new ThematicRoute(this);

		Controller<AnalyticsController>.GetInstance().StartSession();
		Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().OnHotspotSelected += (sender, id) => OnHotspotSelected(id);
		
		RetrieveData();
	}

	/// <summary>
	/// On mobile the tutorial shows once: the setting defaults to true and is saved as false before
	/// the screen opens. On other platforms it shows on every call.
	/// </summary>
	public void ShowTutorial ()
	{
		if (IsMobilePlatform)
		{
			if (Controller<SettingsController>.GetInstance().GetValue("showTutorial", true))
			{
				Controller<SettingsController>.GetInstance().SetValue("showTutorial", false);
				Controller<InterfaceManager>.GetInstance().GetScreen<MobileTutorial>().Show();
			}
		}
		else
		{
			Controller<InterfaceManager>.GetInstance().GetScreen<Tutorial>().Show();
		}
	}

	/// <summary>
	/// An unknown POI id logs an error and does nothing. Otherwise the card uses the current
	/// navigation item and room and the showcase listing the POI (null, with an error log, if none
	/// does).
	/// </summary>
	public override void OnHotspotSelected (uint id)
	{
		var hotspotData = GetPoi(id);

		if (hotspotData == null)
		{
			Debug.LogErrorFormat("No poi found: {0}", id);
			return;
		}

		var item = currentNavigationItem;
		var room = currentRoom;
		var showcase = GetShowcase(hotspotData);

		ShowHotspotCard(item, room, showcase, hotspotData, true);
	}

	/// <summary>
	/// Finds the top-level item of the current course whose Children holds a child with the same
	/// Id; returns null and logs when none matches.
	/// </summary>
	public NavigationItemData GetNavigationItem (NavigationChildItemData item)
	{
		return GetNavigationItem(currentCourse.NavigationItems, item);
	}

	public NavigationItemData GetNavigationItem (List<NavigationItemData> navigationItems, NavigationChildItemData item)
	{
		var navigationItem = navigationItems.FirstOrDefault((i) =>
		{
			return i.Children.Any((c) => c.Id == item.Id);
		});

		if (navigationItem == null)
			Debug.LogErrorFormat("No navigationItem found that contains childItem: {0}", item.Id);

		return navigationItem;
	}

	public NavigationChildItemData GetNavigationChildItem (ManPanoramaData panorama)
	{
		return GetNavigationChildItem(currentCourse.NavigationItems, panorama);
	}

	public NavigationChildItemData GetNavigationChildItem (List<NavigationItemData> navigationItems, ManPanoramaData panorama)
	{
		// Matches on the child's panorama ids for the current course type, so CurrentCourseType
		// must not be null.
		return GetNavigationChildItem(navigationItems, panorama, (item) => item.GetPanoramaIds(CurrentCourseType.Value));
	}

	/// <summary>
	/// Walks the top-level items in order and stops at the first child whose ids, given by the
	/// callback, include the panorama's Id. The callback chooses which id list counts, for example
	/// per course type.
	/// </summary>
	public NavigationChildItemData GetNavigationChildItem (List<NavigationItemData> navigationItems, ManPanoramaData panorama, Func<NavigationChildItemData, IEnumerable<uint>> callback)
	{
		NavigationChildItemData navigationChildItem = null;

		foreach (var navigationItem in navigationItems)
		{
			navigationChildItem = navigationItem.Children.FirstOrDefault((c) => callback(c).Any((i) => panorama.Id == i));

			if (navigationChildItem != null)
				break;
		}

		if (navigationChildItem == null)
			Debug.LogErrorFormat("No NavigationChildItem found for panorama: ({0}) {1}", panorama.Id, panorama.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture]);

		return navigationChildItem;
	}

	/// <summary>
	/// Numbers are list positions given in TryToGetData, so 0 is the first floor received.
	/// </summary>
	public FloorData GetFloor (int number)
	{
		var floor = floors.FirstOrDefault((f) => f.Number == number);

		if (floor == null)
			Debug.LogErrorFormat("No floor found for number: {0}", number);

		return floor;
	}

	/// <summary>
	/// Checks each floor's Rooms with Contains; the rooms list holds objects taken from these same
	/// floor lists.
	/// </summary>
	public FloorData GetFloor (RoomData room)
	{
		var floor = floors.FirstOrDefault((c) => c.Rooms.Contains(room));

		if (floor == null)
			Debug.LogErrorFormat("No floor found for room: {0}", room.Id);

		return floor;
	}

	/// <summary>
	/// Room membership depends on the current course type, so the same panorama can map to
	/// different rooms per course.
	/// </summary>
	public RoomData GetRoom (ManPanoramaData panorama)
	{
		var room = rooms.FirstOrDefault((p) => p.GetPanoramaIds(CurrentCourseType.Value).Contains(panorama.Id));

		if (room == null)
			Debug.LogErrorFormat("No room found for panorama: {0} ({1})", panorama.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture], panorama.Id);

		return room;
	}

	public RoomData GetRoom (int number)
	{
		var room = rooms.FirstOrDefault((p) => p.Number == number);

		if (room == null)
			Debug.LogErrorFormat("No room found for number: {0}", number);

		return room;
	}

	public NavigationChildItemData GetPreviousNavigationItem (NavigationChildItemData navigationItem)
	{
		return GetPreviousNavigationItem(currentCourse.NavigationItems, navigationItem);
	}

	/// <summary>
	/// Moves to the previous sibling, or to the last child of the previous top-level item. Example:
	/// A = [a1, a2], B = [b1]; the previous item of b1 is a2. The first child of the first item
	/// must not be passed, because navigationIndex - 1 would be -1.
	/// </summary>
	private NavigationChildItemData GetPreviousNavigationItem (List<NavigationItemData> navigationItems, NavigationChildItemData navigationItem)
	{
		var itemIndex = navigationItem.Parent.Children.IndexOf(navigationItem);

		if (itemIndex - 1 >= 0)
			return navigationItem.Parent.Children[itemIndex - 1];

		var navigationIndex = navigationItems.IndexOf(navigationItem.Parent);

		return navigationItems[navigationIndex - 1].Children.LastOrDefault();
	}

	public NavigationChildItemData GetNextNavigationItem (NavigationChildItemData navigationItem)
	{
		return GetNextNavigationItem(currentCourse.NavigationItems, navigationItem);
	}

	/// <summary>
	/// Mirror of the previous-item lookup: next sibling, or the first child of the next top-level
	/// item. The last child of the last item must not be passed.
	/// </summary>
	private NavigationChildItemData GetNextNavigationItem (List<NavigationItemData> navigationItems, NavigationChildItemData navigationItem)
	{
		var itemIndex = navigationItem.Parent.Children.IndexOf(navigationItem);

		if (itemIndex + 1 < navigationItem.Parent.Children.Count)
			return navigationItem.Parent.Children[itemIndex + 1];

		var navigationIndex = navigationItems.IndexOf(navigationItem.Parent);

		return navigationItems[navigationIndex + 1].Children.FirstOrDefault();
	}

	/// <summary>
	/// Keeps the order of ids; ids with no panorama give null entries.
	/// </summary>
	private ManPanoramaData[] GetPanoramas (IEnumerable<uint> ids)
	{
		return ids.Select((i) => GetPanorama(i)).ToArray();
	}

	public ManPanoramaData GetPanorama (uint id)
	{
		var panorama = panoramas.FirstOrDefault((p) => p.Id == id);

		if (panorama == null)
			Debug.LogErrorFormat("No panorama found: {0}", id);

		return panorama;
	}

	/// <summary>
	/// Returns the first panorama with a hotspot of the POI's id, or null with an error log.
	/// </summary>
	public ManPanoramaData GetPanorama (PoiData poi)
	{
		foreach (var panorama in panoramas)
		{
			if (panorama.Hotspots.Any((h) => h.Id == poi.Id))
			{
				return panorama;
			}
		}

		Debug.LogErrorFormat("No panorama found that contains poi: {0}", poi.Id);

		return null;
	}

	public bool IsFirstPanorama (ManPanoramaData panorama)
	{
		return IsFirstPanorama(currentCourse.NavigationItems, panorama);
	}

	/// <summary>
	/// The child item is resolved through the current course; the list argument only feeds the
	/// top-level index check. True only when all three positions are 0.
	/// </summary>
	private bool IsFirstPanorama (List<NavigationItemData> navigationItems, ManPanoramaData panorama)
	{
		NavigationChildItemData navigationChildItem = GetNavigationChildItem(panorama);

		bool isFirstNavigationItem = navigationItems.IndexOf(navigationChildItem.Parent) == 0;
		bool isFirstItemPanel = navigationChildItem.Parent.Children.IndexOf(navigationChildItem) == 0;
		bool isFirstPanelPanorama = Array.IndexOf(navigationChildItem.GetPanoramaIds(CurrentCourseType.Value), panorama.Id) == 0;

		return isFirstNavigationItem && isFirstItemPanel && isFirstPanelPanorama;
	}

	public bool IsLastPanorama (ManPanoramaData panorama)
	{
		return IsLastPanorama(currentCourse.NavigationItems, panorama);
	}

	/// <summary>
	/// True only when the panorama is last in its child's id list, the child is last in its parent
	/// and the parent is last in the list.
	/// </summary>
	private bool IsLastPanorama (List<NavigationItemData> navigationItems, ManPanoramaData panorama)
	{
		NavigationChildItemData navigationChildItem = GetNavigationChildItem(panorama);

		bool isLastNavigationItem = navigationItems.IndexOf(navigationChildItem.Parent) == navigationItems.Count - 1;
		bool isLastItemPanel = navigationChildItem.Parent.Children.IndexOf(navigationChildItem) == navigationChildItem.Parent.Children.Count - 1;
		bool isLastPanelPanorama = Array.IndexOf(navigationChildItem.GetPanoramaIds(CurrentCourseType.Value), panorama.Id) == navigationChildItem.GetPanoramaIds(CurrentCourseType.Value).Length - 1;

		return isLastNavigationItem && isLastItemPanel && isLastPanelPanorama;
	}

	/// <summary>
	/// Orders two panoramas by course position and returns -1, 0 or 1, so it can serve as a
	/// Comparison. Panoramas of the same child are compared by their index in its id list;
	/// otherwise the children are compared. Example: with ids [4, 7], panorama 7 against 4 gives 1.
	/// </summary>
	public int ComparePanoramas (ManPanoramaData firstPanorama, ManPanoramaData secondPanorama)
	{
		NavigationChildItemData firtsItem = GetNavigationChildItem(firstPanorama);
		NavigationChildItemData secondItem = GetNavigationChildItem(secondPanorama);

		if (firtsItem == secondItem)
		{
			var firstIndex = Array.IndexOf(firtsItem.GetPanoramaIds(CurrentCourseType.Value), firstPanorama.Id);
			var secondIndex = Array.IndexOf(secondItem.GetPanoramaIds(CurrentCourseType.Value), secondPanorama.Id);

			if (firstIndex > secondIndex)
				return 1;
			if (firstIndex < secondIndex)
				return -1;

			return 0;
		}

		return CompareNavigationChildItems(firtsItem, secondItem);
	}

	/// <summary>
	/// Siblings are compared by index in their parent; children of different parents fall back to
	/// the parents' order in the current course.
	/// </summary>
	private int CompareNavigationChildItems (NavigationChildItemData firstItem, NavigationChildItemData secondItem)
	{
		if (firstItem.Parent == secondItem.Parent)
		{
			var firstIndex = firstItem.Parent.Children.IndexOf(firstItem);
			var secondIndex = secondItem.Parent.Children.IndexOf(secondItem);

			if (firstIndex > secondIndex)
				return 1;
			if (firstIndex < secondIndex)
				return -1;

			return 0;
		}
		else
			return CompareNavigationItems(firstItem.Parent, secondItem.Parent);
	}

	private int CompareNavigationItems (NavigationItemData firstItem, NavigationItemData secondItem)
	{
		var firstIndex = currentCourse.NavigationItems.IndexOf(firstItem);
		var secondIndex = currentCourse.NavigationItems.IndexOf(secondItem);

		if (firstIndex > secondIndex)
			return 1;
		if (firstIndex < secondIndex)
			return -1;

		return 0;
	}

	/// <summary>
	/// Unlike the other lookups it does not log; callers treat null as unknown.
	/// </summary>
	private PoiData GetPoi (uint id)
	{
		return pois.FirstOrDefault((p) => p.Id == id);
	}

	private ThematicRouteData GetRoute (uint id)
	{
		var route = routes.FirstOrDefault((p) => p.Id == id);

		if (route == null)
			Debug.LogErrorFormat("No route found: {0}", id);

		return route;
	}

	/// <summary>
	/// First route whose PanoramaIds include the panorama, or null without a log.
	/// </summary>
	private ThematicRouteData GetRoute (ManPanoramaData panoramaData)
	{
		return routes.FirstOrDefault((r) => r.PanoramaIds.Contains(panoramaData.Id));
	}

	private ShowcaseData GetShowcase (PoiData data)
	{
		var showcase = showcases.FirstOrDefault((s) => s.PoiIds.Any((i) => data.Id == i));

		if (showcase == null)
			Debug.LogErrorFormat("No showcase found that contains poi: {0}", data.Id);

		return showcase;
	}

	public bool HasPlainPanorama (PoiData poi)
	{
		return GetPlainPanorama(poi) != null;
	}

	/// <summary>
	/// A plain panorama belongs to a POI through TargetId; returns the first match or null.
	/// </summary>
	public PanoramaPlainData GetPlainPanorama (PoiData poi)
	{
		foreach (var panorama in plainPanoramas)
		{
			if (panorama.TargetId == poi.Id)
				return panorama;
		}

		return null;
	}

	/// <summary>
	/// On failure the modal retries with the same arguments, and callback is not called until a
	/// request succeeds. On success new POIs are added (ids already known are skipped), then each
	/// hotspot's Data is set from this response, or to null if the response lacks it.
	/// </summary>
	public void RetrievePois (ManPanoramaData panorama, Action callback)
	{
		Controller<RestAPI>.GetInstance().GetPanoramaPoi(
			panorama.Id, 
			(response) =>
			{
				EndpointErrorCallback(response, () => RetrievePois(panorama, callback));
			}, 
			(data) =>
			{
				data.ForEach((p) =>
				{
					if (GetPoi(p.Id) == null)
						pois.Add(p);
				});

				panorama.Hotspots.ForEach((h) => 
				{
					h.Data = data.FirstOrDefault((p) => p.Id == h.Id);
				});

				callback();
			}
		);
	}

	/// <summary>
	/// The overlay is hidden on both the error and the success path. The search runs in full-viewer
	/// mode when IsFullViewer is true.
	/// </summary>
	public void Search (NavigationItemData item, NavigationChildItemData child, string text, Action<List<PoiData>> callback)
	{
		Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Overlay);

		Controller<RestAPI>.GetInstance().Search(text, 
			(response) =>
			{
				Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();

				EndpointErrorCallback(response, () => Search(item, child, text, callback));
			}, 
			(data) =>
			{
				Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();
				
				callback(FilterSearch(item, child, data));
			},IsFullViewer
				);
		}

	/// <summary>
	/// A null item returns the data unfiltered. With only an item, POIs whose panorama falls under
	/// that top-level item are kept; with a child as well, both must match. Each POI is traced POI
	/// to panorama to child item to parent, using the current course.
	/// </summary>
	private List<PoiData> FilterSearch (NavigationItemData item, NavigationChildItemData child, List<PoiData> data)
		{
			if (item == null)
				return data;

			var filteredData = new List<PoiData>();

			foreach (var poi in data)
			{
				var panorama = GetPanorama(poi);

				var poiNavigationChildItem = GetNavigationChildItem(panorama);
				var poiNavigationItem = GetNavigationItem(poiNavigationChildItem);
				
				if (child == null)
				{
					if (poiNavigationItem == item)
						filteredData.Add(poi);
				}
				else
				{
					if (poiNavigationItem == item && poiNavigationChildItem == child)
						filteredData.Add(poi);
				}
			}

			return filteredData;
		}

	/// <summary>
	/// Reports the course type of the first room that contains the panorama. When no room does it
	/// returns false and leaves courseType as Free.
	/// </summary>
	private bool GetCourseType (ManPanoramaData panoramaData, out Course.CourseType courseType)
	{
		courseType = Course.CourseType.Free;

		foreach (var room in rooms)
		{
			if (room.Contains(panoramaData.Id, out courseType))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Only WebGL builds read the page URL. The full query parameter counts only when it is exactly
	/// "true"; a missing parameter or any other value gives false.
	/// </summary>
	private bool GetQueryParamsIsFullViewer() {
		if (Application.platform != RuntimePlatform.WebGLPlayer) {
			return false;
		}

		string viewerType = new Uri(Application.absoluteURL).GetParameter<string>("full", null);
		if (viewerType == "true") {
			return true;
		}
		return false;
	}

	/// <summary>
	/// When the POI lies in another panorama, the target course type decides the path. If it
	/// matches the running course, that course's GoTo moves within it; otherwise Restore switches
	/// to it, for a route using the first route that lists the panorama. A panorama with no room is
	/// logged and handled as Free. In the current panorama only the card is shown.
	/// </summary>
	public void GoTo (PoiData poi)
	{
		var panoramaData = GetPanorama(poi);

		if (panoramaData != currentPanorama)
		{
			Course.CourseType courseType;
			bool foundCourse = GetCourseType(panoramaData, out courseType);
			
			if (!foundCourse) 
			{
				Debug.LogErrorFormat("No room found for panorama: {0}", panoramaData.Id);
			}

			if (courseType == Course.CourseType.Free)
			{
				if (CurrentCourseType == Course.CourseType.Free)
				{
					FreeCourse.GoTo(panoramaData, poi);
				}
				else
				{
					FreeCourse.Restore(panoramaData);
				}
			}
			else
			{
				if (CurrentCourseType == Course.CourseType.Route)
				{
					ThematicRoute.GoTo(panoramaData, poi);
				}
				else
				{
					ThematicRouteData route = GetRoute(panoramaData);
					ThematicRoute.Restore(route, panoramaData);
				}
			}
		}
		else
		{
			var item = currentNavigationItem;
			var room = currentRoom;
			var showcase = GetShowcase(poi);

			ShowHotspotCard(item, room, showcase, poi, true);
		}
	}

	/// <summary>
	/// Each TryToGet* step follows this pattern: an error routes through EndpointErrorCallback,
	/// whose confirm retries the same step, and callback runs only after a success.
	/// </summary>
	private void TryToGetToken (Action callback)
	{
		Controller<RestAPI>.GetInstance().GetToken(
			(response) => 
			{
				EndpointErrorCallback(response, () => TryToGetToken(callback));
			},
			() => 
			{
				Debug.Log("Token retrieved.");
				callback();
			}
		);
	}

	private void TryToGetPanoramas (Action callback)
	{
		Controller<RestAPI>.GetInstance().GetPanoramas(
			(response) => 
			{
				EndpointErrorCallback(response, () => TryToGetPanoramas(callback));
			},
			(data) => 
			{
				// Duplicate ids are logged and skipped, so the first panorama with a given id is
				// kept.
				foreach (var panoramaData in data)
				{
					if (panoramas.FirstOrDefault((p) => p.Id == panoramaData.Id) != null)
					{
						Debug.LogErrorFormat("Duplicated panorama: {0}", panoramaData.Id);
						continue;
					}

					panoramas.Add(panoramaData);
				}

				callback();
			}
		);
	}
			
	private void TryToGetPlainPanoramas (Action callback)
	{
		Controller<RestAPI>.GetInstance().GetPlainPanoramas(
			(response) => 
			{
				EndpointErrorCallback(response, () => TryToGetPlainPanoramas(callback));
			},
			(data) => 
			{
				plainPanoramas.AddRange(data);

				Debug.Log("Plain panoramas loaded.");
				callback();
			}
		);
	}

	private void TryToGetPoiTypes (Action callback)
	{
		// The POI types are not stored here; a successful response only lets the chain continue.
		Controller<RestAPI>.GetInstance().GetPoiTypes(
			(response) => 
			{
				EndpointErrorCallback(response, () => TryToGetPoiTypes(callback));
			},
			(data) => 
			{
				Debug.Log("Poi types loaded.");
				callback();
			}
		);
	}

	private void TryToGetShowcases (Action callback)
	{
		Controller<RestAPI>.GetInstance().GetShowcases(
			(response) => 
			{
				EndpointErrorCallback(response, () => TryToGetShowcases(callback));
			},
			(data) => 
			{
				showcases.AddRange(data);

				Debug.Log("Showcases loaded.");
				callback();
			}
		);
	}

	private void TryToGetData (Action callback)
	{
		Controller<RestAPI>.GetInstance().GetData(
			(response) => 
			{
				EndpointErrorCallback(response, () => TryToGetData(callback));
			},
			(data) => 
			{
				// Each child gets a Parent reference to its top-level item; the previous/next,
				// first/last and compare helpers depend on it.
				navigationItems.AddRange(data.NavigationItems);
				navigationItems.ForEach((i) =>
				{
					i.Children.ForEach((c) =>
					{
						c.Parent = i;
					});
				});

				floors.AddRange(data.Floors);
				
				// Floors are numbered 0, 1, 2 in response order, which is what GetFloor(int)
				// matches on.
				var floorNumber = 0;

				foreach (var floor in floors)
				{
					floor.Number = floorNumber++;

					foreach (var room in floor.Rooms)
					{
						// Rooms are flattened into one list; a repeated id is logged and only its
						// first occurrence is kept here, though it stays in its floor's Rooms.
						if (rooms.FirstOrDefault((r) => r.Id == room.Id) != null)
						{
							Debug.LogErrorFormat("Duplicated room: {0}", room.Id);
							continue;
						}

						rooms.Add(room);
					}
				}

				routes.AddRange(data.ThematicRoutes);

				Debug.Log("Data loaded.");
				callback();
			}
		);
	}

	/// <summary>
	/// Logs the error and shows the localized no-connection modal; confirming runs callback, so a
	/// step is retried as often as the user confirms.
	/// </summary>
	private void EndpointErrorCallback (IResponse response, Action callback)
	{
		Debug.LogError("ERROR: " + response.Error);

		var message = DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("error_no_connection");

		Controller<InterfaceManager>.GetInstance().GetScreen<UIModalWindow>().Show(message, () => callback());
	}

	/// <summary>
	/// Steps run strictly one after another, each starting only when the one before has succeeded.
	/// PostProcessData comes last because resolving the app link needs panoramas, rooms, floors and
	/// routes.
	/// </summary>
	private void RetrieveData ()
	{
		TryToGetToken(() =>
			TryToGetPanoramas(() =>
				TryToGetPlainPanoramas(() =>
					TryToGetShowcases(() =>
						TryToGetData(() =>
							TryToGetPoiTypes(() =>
								PostProcessData()
							)
						)
					)
				)
			)
		);
	}

	/// <summary>
	/// Collects every image of every plain panorama as file-system media elements, queues their
	/// downloads, reports queue progress on the loading screen and calls callback when the queue
	/// completes.
	/// </summary>
	public void DownloadPlainPanos (Action callback)
	{
		var imageElements = Controller<MediaLibrary>.GetInstance().GetElements(plainPanoramas.SelectMany((p) => p.Images).ToList(), CreateSettings(MediaLibrary.LoadMode.FileSystem));
		var libraryDownloads = new List<DownloadRequest>();

		libraryDownloads.AddRange(Controller<MediaLibrary>.GetInstance().GetDownloads(imageElements));

		var queque = new DownloadQueue();
		queque.AddDownloadRange(libraryDownloads);

		queque.OnQueueProgress += (sender, download, progress) =>
		{
			Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().SetProgress(progress);
		};

		queque.OnQueueCompleted += (sender) =>
		{
			callback();
		};

		queque.Start();
	}

	/// <summary>
	/// ProcessAppLink supplies the link's URI, or null when there is none. type and panorama are
	/// required; poi is optional and checked later.
	/// </summary>
	private void PostProcessData()
	{
		ProcessAppLink((uri) =>
		{
			if (uri != null)
			{
				string type = uri.GetParameter<string>("type");
				PanoramaId = uri.GetParameter<uint?>("panorama");
				PoiId = uri.GetParameter<uint?>("poi");

				if (string.IsNullOrEmpty(type) || PanoramaId == null)
				{
					Debug.LogFormat("AppLink some parameters not found: uri = {0}, type = {1}, panorama = {2}", uri.AbsoluteUri, type, PanoramaId);
					ProcessAppLinkNotFound();
					return;
				}

				Debug.LogFormat("AppLink found: {0}", uri.AbsoluteUri);
				ProcessAppLinkFound(uri, type);
			}
			else
			{
				Debug.Log("AppLink not found");
				ProcessAppLinkNotFound();
			}
		});
	}

	public static void OpenURLInNewWindow(string url)
	{
		Debug.LogError("OpenURLInNewWindow called in non-WebGL platform");
	}

	public void PlaceScreenShot(){
		StartCoroutine (PlaceScreenShotAsync ());
	}

	public void HideScreenShot () {
		loadPageBackgroundImage.gameObject.SetActive (false);
		if (loadPageBackgroundImage.texture) {
			Destroy (loadPageBackgroundImage.texture);
		}
	}

	/// <summary>
	/// Waits for the end of the frame so ReadPixels copies the finished frame. The capture is a
	/// full-screen RGB24 texture without mipmaps, shown behind the load page until HideScreenShot
	/// destroys it.
	/// </summary>
	public IEnumerator PlaceScreenShotAsync () {
		yield return new WaitForEndOfFrame ();
		int width = Screen.width;
		int height = Screen.height;
		var texture = new Texture2D (width, height, TextureFormat.RGB24, false);
		texture.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		texture.Apply ();
		loadPageBackgroundImage.texture = texture;
		loadPageBackgroundImage.gameObject.SetActive (true);
	}

	/// <summary>
	/// Continues only when the panorama exists and, if a POI id was given, the panorama holds that
	/// hotspot; any other case falls back to the home screen.
	/// </summary>
	private void ProcessAppLinkFound(Uri uri, string type)
	{
		var resolvedPanorama = GetPanorama(PanoramaId.Value);

		if (resolvedPanorama != null)
		{
			if (PoiId == null)
			{
				ProcessAppLinkFound(uri, type, resolvedPanorama);
				return;
			}

			if (resolvedPanorama.ContainsHotspot(PoiId.Value))
			{
				ProcessAppLinkFound(uri, type, resolvedPanorama);
			}
			else
			{
				Debug.LogWarningFormat("Panorama ({0}) does not contain hotspot: {1}", PanoramaId.Value, PoiId.Value);
				ProcessAppLinkNotFound();
			}
		}
		else
		{
			Debug.LogWarningFormat("Panorama not found: {0}", PanoramaId.Value);
			ProcessAppLinkNotFound();
		}
	}

	/// <summary>
	/// The link type is compared with the free and route schemes from config. A route link also
	/// reads its route id from the id parameter.
	/// </summary>
	private void ProcessAppLinkFound(Uri uri, string type, ManPanoramaData resolvedPanorama)
	{
		var customSchemeFree = (string)DataLoader<Config, ConfigData>.GetInstance().GetVar("custom_scheme_free");
		var customSchemeRoute = (string)DataLoader<Config, ConfigData>.GetInstance().GetVar("custom_scheme_route");

		if (type.Equals(customSchemeFree))
		{
			ProcessAppLinkFree(resolvedPanorama);
		}
		else if (type.Equals(customSchemeRoute))
		{
			RouteId = uri.GetParameter<uint?>("id");
			ProcessAppLinkRoute(resolvedPanorama);
		}
		else
		{
			Debug.LogWarningFormat("Type not supported: {0}", type);
			ProcessAppLinkNotFound();
		}
	}

	/// <summary>
	/// CurrentCourseType is set first because the navigation and room lookups read
	/// CurrentCourseType.Value. The child item is searched across all navigation items, not only
	/// the course's, and navigation, floor and room are set before Restore.
	/// </summary>
	private void ProcessAppLinkFree(ManPanoramaData resolvedPanorama)
	{
		CurrentCourseType = Course.CourseType.Free;

		var item = GetNavigationChildItem(navigationItems, resolvedPanorama);
		var room = GetRoom(resolvedPanorama);
		var floor = GetFloor(room);

		CurrentNavigationItem = item;
		CurrentFloor = floor;
		CurrentRoom = room;

		FreeCourse.Restore(resolvedPanorama);

		LoadCompleted();
	}

	/// <summary>
	/// The route is handed to the navigation screen before ThematicRoute.Restore. A missing id
	/// parameter or an unknown route falls back to the home screen.
	/// </summary>
	private void ProcessAppLinkRoute(ManPanoramaData resolvedPanorama)
	{
		if (RouteId != null)
		{
			var route = GetRoute(RouteId.Value);

			if (route != null)
			{
				Controller<InterfaceManager>.GetInstance().GetScreen<UINavigation>().SetThematicRoute(route);
				ThematicRoute.Restore(route, resolvedPanorama);

				LoadCompleted();
			}
			else
			{
				Debug.LogWarningFormat("Route not found: {0}", RouteId.Value);
				ProcessAppLinkNotFound();
			}
		}
		else
		{
			Debug.LogWarning("Route id parameter not found: {0}");
			ProcessAppLinkNotFound();
		}
	}

	/// <summary>
	/// Clears the link parameters so later code sees no app link, then hides the loading screen and
	/// opens home. Every path out of PostProcessData ends in exactly one LoadCompleted call: here,
	/// or after a successful free or route restore.
	/// </summary>
	private void ProcessAppLinkNotFound ()
	{
		PanoramaId = null;
		PoiId = null;
		RouteId = null;

		Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();
		Controller<InterfaceManager>.GetInstance().GetScreen<UIHomeScreen>().Show();

		LoadCompleted();
	}
}
