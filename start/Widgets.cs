using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Calsazo.Window;
using UnityEngine;
using UnityEngine.UI;
using VirtualScrollRect;
using static Scenes;
using static SceneCanvas;

/// <summary>
/// The widgets' one short example (start/run.sh widgets): one of each widget that neither scene
/// places, on one canvas, wired as a scene builder wires it, a group for each job. The widgets'
/// own code does the work; the rows, views and cursors that a caller subclasses are the small
/// classes below, and the pictures and the clip are blank placeholders made here.
/// </summary>
public static class Widgets
{
    public const string Name = "widgets";

    internal static void Build(GameObject canvas, PanoramaInputController input)
    {
        // The panorama whose input EnableInputController turns back on.
        Panorama(canvas, input, typeof(UIManhotspot));
        Transitions(Child(canvas, "transitions"));
        Windows(Child(canvas, "windows"));
        // A dialog whose open button shows it; a click on its background cancels it.
        var picker = Child(canvas, "timePicker");
        var timePicker = Child<TimePicker>(picker, "TimePicker");
        timePicker.Cancelable = true;
        Child<Button>(picker, "open").onClick.AddListener(timePicker.Show);
        var drops = Lists(Child(canvas, "lists"));
        // Three options, the first on.
        var toggles = Child<BetterToggleGroup>(canvas, "toggles");
        for (var i = 0; i < 3; i++)
        {
            var option = Child(toggles, "option" + i, typeof(Toggle), typeof(Text)).GetComponent<Toggle>();
            option.GetComponent<Text>().text = "option " + i;
            option.group = toggles;
            option.isOn = i == 0;
        }
        Pools(Child(canvas, "pools"), drops);
        Layout(canvas, Child(canvas, "layout"));
        Texts(Child(canvas, "texts"));

        // Each saves its value under its own id through SettingsController and loads it again in
        // the next run.
        var settings = Child(canvas, "settings");
        foreach (var type in new[] { typeof(UIToggleSetting), typeof(UISliderSetting), typeof(UIDropdownSetting), typeof(UIInputFieldSetting) })
            ((UIBaseSetting)Child(settings, type.Name, type).GetComponent(type)).Id = type.Name;
        settings.GetComponentInChildren<Slider>().maxValue = 10;
        settings.GetComponentInChildren<Dropdown>().options.AddRange(new[] { new Dropdown.OptionData("a"), new Dropdown.OptionData("b"), new Dropdown.OptionData("c") });
        settings.GetComponentInChildren<UIInputFieldSetting>().DefaultValue = "none";

        var enable = Child<Button>(canvas, "enableInput");
        enable.onClick.AddListener(enable.gameObject.AddComponent<EnableInputController>().EnablePanoController);
        // AppLogic's exit prompt (Escape) shows here; it turns the panorama's input off.
        Screen<UIManModalWindow>(canvas);
    }

    /// <summary>
    /// A group of each kind paging through three windows with its previous and next buttons.
    /// </summary>
    private static void Transitions(GameObject parent)
    {
        foreach (var type in new[] { typeof(MoveHorizontalTransitionGroup), typeof(MoveVerticalTransitionGroup), typeof(SlideHorizontalTransitionGroup),
            typeof(SlideVerticalTransitionGroup), typeof(FlipTransitionGroup), typeof(FlipHorizontalTransitionGroup), typeof(FlipVerticalTransitionGroup) })
        {
            var group = (TransitionBaseGroup)Child(parent, type.Name).AddComponent(type);
            // Placed inactive, the first to start visible; the group's Awake wakes them.
            var pages = Enumerable.Range(1, 3).Select(i => Window(group, "page" + i, typeof(UIWindowPositionSlideEffect), typeof(UIWindowScaleEffect),
                typeof(UIWindowFadeEffect), typeof(UIWindowRotateEffect))).ToList();
            pages[0].StartsVisible = true;
            Set(group, "windows", pages);
            Child<Button>(group, "previous").onClick.AddListener(group.Previous);
            Child<Button>(group, "next").onClick.AddListener(group.Next);
        }
    }

    /// <summary>
    /// An inactive window labelled with its name.
    /// </summary>
    private static UIAnimatedWindow Window(Component parent, string name, params Type[] effects)
    {
        var window = Child(parent, name, new[] { typeof(UIAnimatedWindow), typeof(Text) }.Concat(effects).ToArray());
        window.GetComponent<Text>().text = name;
        window.SetActive(false);
        return window.GetComponent<UIAnimatedWindow>();
    }

    private static void Windows(GameObject parent)
    {
        // A panel dragged within its area hides when dropped outside it; showPanel shows it again.
        var area = Child<RectTransform>(parent, "area");
        area.sizeDelta = new Vector2(400, 400);
        var panel = Window(area, "panel", typeof(UIDraggableWindow));
        panel.gameObject.SetActive(true);
        panel.StartsVisible = true;
        var draggable = panel.GetComponent<UIDraggable>();
        draggable.Target = (RectTransform)panel.transform;
        draggable.Container = area;
        Child<UINavigateAction>(parent, "showPanel").WindowToShow = panel;

        // The initializer wakes the windows placed inactive under it; main's listener shows and
        // hides side and the badge with it.
        var initializer = Child<UIWindowInitializer>(parent, "initializer");
        Set(initializer, "root", initializer.transform);
        var main = Window(initializer, "main", typeof(UIWindowListener));
        var badge = Child<Text>(parent, "badge");
        badge.text = "badge";
        badge.gameObject.SetActive(false);
        Set(main.GetComponent<UIWindowListener>(), "toggleWindows", new List<UIAnimatedWindow> { Window(initializer, "side") });
        Set(main.GetComponent<UIWindowListener>(), "toggleGameObjects", new List<GameObject> { badge.gameObject });
        Child<Button>(parent, "showMain").onClick.AddListener(main.Show);
        Child<Button>(parent, "hideMain").onClick.AddListener(main.Hide);
    }

    /// <summary>
    /// Twenty rows in a list that shows them through a few pooled views; a row dragged out of the
    /// list follows the pointer as a cursor and, dropped outside, stays as a drop. The filter
    /// keeps the rows whose name holds what is typed; the toggle sorts them in descending order.
    /// Returns the drops' pool.
    /// </summary>
    private static PooleableBehaviour Lists(GameObject parent)
    {
        var list = Child<BetterScrollRect>(parent, "list");
        ((RectTransform)list.transform).sizeDelta = new Vector2(100, 300);
        list.horizontal = false;
        list.scrollSensitivity = 10;
        list.viewport = Child<RectTransform>(list, "viewport");
        list.viewport.sizeDelta = new Vector2(100, 300);
        // The views are pooled on the content, which hangs from the viewport's top, stacks them and takes their height.
        var views = Pool(list.viewport, "content", Prefab("RowView", typeof(Text), typeof(RowView)),
            typeof(VerticalLayoutGroup), typeof(ContentSizeFitter));
        list.content = (RectTransform)views.transform;
        list.content.anchorMin = list.content.anchorMax = list.content.pivot = new Vector2(0, 1);
        list.content.sizeDelta = new Vector2(100, 500);
        Set(list, "itemPool", views);
        var cursors = list.gameObject.AddComponent<BetterScrollRectCursorManager>();
        cursors.CursorPool = Pool(parent.transform, "cursors", Prefab("RowCursor", typeof(Text), typeof(RowCursor)));
        cursors.DropPool = Pool<PooleableDataBehaviour>(parent.transform, "drops", Prefab("RowDrop", typeof(Text), typeof(RowDrop)));

        var adapter = new FilteredListAdapter<Row>(list.content, Rows(20));
        Child<InputField>(parent, "filter").onValueChanged.AddListener(text => adapter.SetFilter(row => row.ToString().Contains(text)));
        Child<Toggle>(parent, "descending").onValueChanged.AddListener(on => adapter.SetSortComparison((a, b) => on ? b.Id - a.Id : a.Id - b.Id));
        // Filled once the app's data is there, as the script that owns the list would.
        LocaleManager.GetInstance().OnLoadCompleted += sender => list.Init(adapter);
        return cursors.DropPool;
    }

    private static List<Row> Rows(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Row { Id = i }).ToList();
    }

    private static void Pools(GameObject parent, PooleableBehaviour drops)
    {
        // Each click plays the clip on a pooled source, which goes back to the pool when it ends.
        var sounds = Child<AudioClipPool>(parent, "sounds");
        sounds.AudioClip = AudioClip.Create("beep", 22050, 1, 44100, false);
        sounds.Container = sounds.transform;
        Child<Button>(parent, "play").onClick.AddListener(() => sounds.Get());

        // Of the example's pools, the mapper finds the one whose prefab shows a row as an item:
        // load lends it three rows' items, clear takes them back.
        var rows = Pool<PooleableDataBehaviour>(parent.transform, "rows", Prefab("RowItem", typeof(Text), typeof(RowItem)));
        var mapper = new PoolMapper(new[] { drops, rows });
        mapper.Bind<Row, RowItem>();
        Child<Button>(parent, "load").onClick.AddListener(() => ((PooleableDataBehaviour)mapper.Resolve(typeof(Row))).Load<RowItem, Row>(Rows(3)));
        Child<Button>(parent, "clear").onClick.AddListener(rows.Clear);

        // A counter out of its pool counts the frames; taken back, its work stops.
        var counter = Child<Text>(parent, "counter");
        IPool<Counter> counters = new MonoBehaviourPool<Counter>(counter.gameObject, 1);
        Child<Toggle>(parent, "count").onValueChanged.AddListener(on =>
        {
            if (on)
                counters.Get();
            else
                counters.Return(counter.GetComponent<Counter>());
        });
    }

    /// <summary>
    /// The phone and layout helpers.
    /// </summary>
    private static void Layout(GameObject canvas, GameObject parent)
    {
        // On a phone the label's font doubles, the button grows by half, the cell's preferred
        // width triples, the line moves and the dialog pads; each of the last three shows its
        // text where it says.
        var label = Child<Text>(parent, "label");
        label.text = "label";
        label.gameObject.AddComponent<UIMobileFontSize>();
        var button = Child<RectTransform>(parent, "button");
        button.sizeDelta = new Vector2(100, 40);
        Set(button.gameObject.AddComponent<UIMobileRectTransformSizeMultiplier>(), "multiplyFactor", 1.5f);
        Child(parent, "cell", typeof(UIMobileSizeMultiplier)).GetComponent<LayoutElement>().preferredWidth = 80;
        Child(parent, "line", typeof(UIMobileLinePosition));
        Child(parent, "dialog", typeof(UIDialogMobileSize));
        foreach (var (type, text) in new[] { (typeof(UIActivateOrDesactivateOnMobile), "web only"), (typeof(UIActivoOrDesactiveOnWebPlatform), "phone only"),
            (typeof(UIOnlyWebGameObject), "web only") })
            Child(parent, type.Name, typeof(Text), type).GetComponent<Text>().text = text;

        // A wide picture and a tall sprite fitted into their bounds; the sprite's left half is
        // opaque (a copy of the screen) and its right half clear, which the mask lets clicks
        // through, so only a click on the left half flips its toggle.
        var bounds = Child<RectTransform>(parent, "bounds");
        var picture = Child<RawImage>(bounds, "picture");
        picture.texture = new Texture2D(200, 100, TextureFormat.ARGB32, false);
        Set(picture.gameObject.AddComponent<StretchRawImage>(), "bounds", bounds);
        var texture = new Texture2D(100, 200, TextureFormat.ARGB32, false);
        texture.ReadPixels(new Rect(0, 0, 50, 200), 0, 0);
        var icon = Child<Image>(bounds, "icon");
        icon.sprite = Sprite.Create(texture, new Rect(0, 0, 100, 200), Vector2.zero);
        Set(icon.gameObject.AddComponent<StretchImage>(), "bounds", bounds);
        icon.gameObject.AddComponent<RaycastMask>();
        icon.gameObject.AddComponent<Toggle>();
        // A magnifier: its camera renders into the texture that its image shows.
        Set(Child<Glass>(parent, "glass"), "width", 64);

        // A scroll view that keeps its place as its content grows and takes the content's width;
        // a follower shown while the content is (its toggle shows and hides it); a popup that
        // brings itself to the front of the canvas, pinned to its parent's top-right corner.
        var scroll = Child(parent, "scroll", typeof(ScrollRect), typeof(UIScrollRectAutoSlide), typeof(UIScrollHorizontalFit));
        var content = Child<RectTransform>(scroll, "content");
        content.sizeDelta = new Vector2(250, 1000);
        scroll.GetComponent<ScrollRect>().content = content;
        Set(scroll.GetComponent<UIScrollRectAutoSlide>(), "contentRectTransform", content);
        Set(scroll.GetComponent<UIScrollHorizontalFit>(), "contentRectTransform", content);
        var follower = Child(parent, "follower", typeof(Text), typeof(UIDisableWithGameObject));
        follower.GetComponent<Text>().text = "shown with the content";
        Set(follower.GetComponent<UIDisableWithGameObject>(), "otherGameObject", content.gameObject);
        var shown = Child<Toggle>(parent, "contentShown");
        shown.isOn = true;
        shown.onValueChanged.AddListener(content.gameObject.SetActive);
        var popup = Child(content, "popup", typeof(Text), typeof(UIBringToFront), typeof(TutorialLanguageAnchorFixer));
        popup.GetComponent<Text>().text = "popup";
        Set(popup.GetComponent<UIBringToFront>(), "root", canvas.transform);
    }

    private static void Texts(GameObject parent)
    {
        // The language buttons switch the culture: both labels fade out, take the new text and
        // fade back in.
        foreach (var culture in new[] { "es-ES", "en-GB" })
        {
            var button = Child(parent, culture, typeof(Text), typeof(LocaleSwitchUI));
            button.GetComponent<Text>().text = culture;
            button.GetComponent<LocaleSwitchUI>().culture = new CultureData { Name = culture };
        }
        Set(Child<I18nUILocaleAnimatedText>(parent, "localeLabel"), "reference", new I18nReference { TextId = "ui_cancel" });
        // Given a text of its own (any data's) once the texts are loaded.
        var custom = Child<I18nUICustomAnimatedText>(parent, "customLabel");
        LocaleManager.GetInstance().OnLoadCompleted += sender => custom.Init(LocaleManager.GetInstance().GetText("ui_share"));

        // Three dots lit in turn; a toast that the button fades in and out again.
        var spinner = Child<UILoadingIndicator>(parent, "spinner");
        Set(spinner, "icons", Enumerable.Range(0, 3).Select(i => (Graphic)Child<Image>(spinner, "dot" + i)).ToArray());
        Set(spinner, "startColor", Color.black);
        Set(spinner, "endColor", Color.white);
        Set(spinner, "animTime", 1f);
        var toast = Child(parent, "toast", typeof(Text), typeof(UIFadeInOut));
        toast.GetComponent<Text>().text = "toast";
        Child<UIButtonMouseDown>(parent, "fade").onClick.AddListener(toast.GetComponent<UIFadeInOut>().FadeInOut);
    }
}

/// <summary>
/// A row of the example's data: its number, and the size of its view.
/// </summary>
public class Row : ISizeableItem
{
    public int Id;

    public Vector2 Size => new Vector2(100, 100);

    public override string ToString() => "row " + Id;
}

/// <summary>
/// A row in the list.
/// </summary>
public class RowView : ScrollCursorItem<RowCursor, RowDrop, Row>
{
    public override void SetData(Row data)
    {
        base.SetData(data);
        GetComponent<Text>().text = data.ToString();
    }
}

/// <summary>
/// A row dragged out of the list.
/// </summary>
public class RowCursor : BetterScrollRectCursor<RowDrop, Row>
{
    public override void SetData(Row data)
    {
        base.SetData(data);
        GetComponent<Text>().text = data.ToString();
    }
}

/// <summary>
/// A row dropped outside the list.
/// </summary>
public class RowDrop : BetterScrollRectDrop<Row>
{
    public override void SetData(Row data)
    {
        base.SetData(data);
        GetComponent<Text>().text = data.ToString();
    }
}

/// <summary>
/// A row lent by a pool.
/// </summary>
public class RowItem : MonoBehaviour, IData<Row>
{
    public Row Data { get; private set; }

    public void SetData(Row data)
    {
        Data = data;
        GetComponent<Text>().text = data.ToString();
    }

    public void UnsetData() => Data = null;

    public bool CompareData(Row data) => Data == data;
}

/// <summary>
/// Shows the frames counted while it is enabled.
/// </summary>
public class Counter : MonoBehaviour
{
    private void OnEnable() => StartCoroutine(Count());

    private IEnumerator Count()
    {
        for (var frames = 0; ; frames++)
        {
            GetComponent<Text>().text = frames + " frames";
            yield return null;
        }
    }
}
