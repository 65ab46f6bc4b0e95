using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Calsazo.Download;
using Calsazo.Plugins;
using Calsazo.Social;
using Calsazo.Window;
using DESM;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The widgets a scene places, put on objects as a scene file would and used through their public
// members, handlers and the host's input. (GameObjectPool is used through PooleableBehaviour.)
[Collection("Engine")]
public class WidgetTests : IDisposable
{
    private static readonly Color Red = new Color(1, 0, 0, 1);
    private readonly string folder = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
    private readonly TextWriter output = Host.Out;
    private readonly Transform canvas;

    public WidgetTests()
    {
        Host.Reset();
        Host.Out = new StringWriter();
        Application.persistentDataPath = Directory.CreateDirectory(folder).FullName;
        Application.platform = RuntimePlatform.WebGLPlayer;
        Host.BeginScene();
        canvas = Add("Canvas", null, typeof(Canvas)).transform;
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    public void Dispose()
    {
        Host.Reset();
        Host.Out = output;
        Directory.Delete(folder, true);
    }

    private static GameObject Add(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (var type in components)
            go.AddComponent(type);
        return go;
    }

    private static T Add<T>(string name, Transform parent, float width = 100, float height = 100) where T : Component
    {
        var component = Add(name, parent, typeof(T)).GetComponent<T>();
        ((RectTransform)component.transform).sizeDelta = new Vector2(width, height);
        return component;
    }

    // Sets a serialized field, private ones too, as the scene file does.
    private static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        for (var type = target.GetType(); info == null; type = type.BaseType)
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
        info.SetValue(target, value);
    }

    // A pool whose prefab is an inactive object carrying the given components.
    private static T Pool<T>(string name, Transform parent, Transform container, params Type[] prefab) where T : PooleableBehaviour
    {
        var pool = Add(name, parent, typeof(T)).GetComponent<T>();
        pool.Prefab = Add(name + "Prefab", parent, prefab);
        pool.Prefab.SetActive(false);
        pool.Container = container;
        return pool;
    }

    private static void Frame() => Host.Frame(1 / 60f);

    // Ends the scene's loading and runs its first frame.
    private static void Play()
    {
        Host.EndScene();
        Frame();
    }

    private static void Click(Component target)
    {
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Frame();
    }

    private static string Of<T>(IEnumerable<T> items, Func<T, object> show) => string.Join(" ", items.Select(show));

    [Theory]
    [InlineData(typeof(MoveHorizontalTransitionGroup))]
    [InlineData(typeof(MoveVerticalTransitionGroup))]
    [InlineData(typeof(SlideHorizontalTransitionGroup))]
    [InlineData(typeof(SlideVerticalTransitionGroup))]
    [InlineData(typeof(FlipTransitionGroup))]
    [InlineData(typeof(FlipHorizontalTransitionGroup))]
    [InlineData(typeof(FlipVerticalTransitionGroup))]
    public void ATransitionGroupPagesThroughItsWindowsAsARing(Type groupType)
    {
        var group = (TransitionBaseGroup)Add("Group", canvas, groupType).GetComponent(groupType);
        var windows = Enumerable.Range(0, 3).Select(i => Add("Page" + i, group.transform, typeof(UIAnimatedWindow), typeof(UIWindowPositionSlideEffect),
            typeof(UIWindowScaleEffect), typeof(UIWindowFadeEffect), typeof(UIWindowRotateEffect)).GetComponent<UIAnimatedWindow>()).ToList();
        windows.ForEach(w => w.gameObject.SetActive(false));
        windows[0].StartsVisible = true;
        Set(group, "windows", windows);
        Play();
        Assert.Equal("Visible Hidden Hidden", Of(windows, w => w.Status));

        group.Next();
        Host.Wait(0.1f);
        Assert.Equal("Hiding Showing Hidden", Of(windows, w => w.Status));
        group.Next();
        Host.Wait(1.2f);
        Assert.Equal("Hidden Visible Hidden", Of(windows, w => w.Status));
        var shown = (RectTransform)windows[1].transform;
        Assert.Equal("(0.0, 0.0) (1.0, 1.0, 1.0) 1 0", string.Join(" ", shown.anchoredPosition, shown.localScale, shown.GetComponent<CanvasGroup>().alpha, Mathf.Round(Quaternion.Angle(Quaternion.identity, shown.localRotation))));
        group.Previous();
        Host.Wait(1.2f);
        group.Previous();
        Host.Wait(1.2f);
        Assert.Equal("Hidden:False Hidden:False Visible:True", Of(windows, w => w.Status + ":" + w.gameObject.activeSelf));
    }

    [Fact]
    public void ADraggableWindowMovesWithinItsAreaAndHidesWhenDroppedOutside()
    {
        var area = Add<RectTransform>("Area", canvas, 400, 400);
        var window = Add("Panel", area, typeof(UIAnimatedWindow), typeof(UIDraggableWindow)).GetComponent<UIAnimatedWindow>();
        window.StartsVisible = true;
        var draggable = window.GetComponent<UIDraggable>();
        draggable.Container = area;
        draggable.Target = (RectTransform)window.transform;
        Play();

        Host.Execute("drag Canvas/Area/Panel 50 20");
        Host.Wait(0.5f);
        Assert.Equal(new Vector2(50, 20), draggable.Target.anchoredPosition);
        Assert.Equal(UIWindow.State.Visible, window.Status);
        Host.Execute("drag Canvas/Area/Panel 200 0");
        Assert.False(window.Status == UIWindow.State.Visible || window.gameObject.activeSelf);
    }

    [Fact]
    public void AWindowListenerMirrorsItsWindowOntoOthersThatTheInitializerWoke()
    {
        var root = Add("Windows", canvas, typeof(UIWindowInitializer));
        Set(root.GetComponent<UIWindowInitializer>(), "root", root.transform);
        var main = Add("Main", root.transform, typeof(UIAnimatedWindow), typeof(UIWindowListener)).GetComponent<UIAnimatedWindow>();
        var side = Add("Side", root.transform, typeof(UIAnimatedWindow)).GetComponent<UIAnimatedWindow>();
        var badge = Add("Badge", canvas);
        foreach (var go in new[] { main.gameObject, side.gameObject, badge })
            go.SetActive(false);
        Set(main.GetComponent<UIWindowListener>(), "toggleWindows", new List<UIAnimatedWindow> { side });
        Set(main.GetComponent<UIWindowListener>(), "toggleGameObjects", new List<GameObject> { badge });
        Play();
        Assert.True(main.Initialized && side.Initialized);

        main.Show();
        Assert.Equal("Visible True", side.Status + " " + badge.activeSelf);
        main.Hide();
        Assert.Equal("Hidden False False", side.Status + " " + badge.activeSelf + " " + side.gameObject.activeSelf);
    }

    [Fact]
    public void ATimePickerStepsRoundItsRangesAndClosesOnSubmitOrCancel()
    {
        var picker = Add("Picker", canvas, typeof(TimePicker)).GetComponent<TimePicker>();
        Play();
        var log = new List<string>();
        picker.OnSubmit += sender => log.Add("submit " + picker.FormattedDate);
        picker.OnCancel += sender => log.Add("cancel");
        Action<string> click = button => Host.Execute("click Canvas/Picker/" + button);

        picker.Show();
        Assert.Equal("12:00", picker.HourText.text + ":" + picker.MinuteText.text);
        picker.Hour = 23;
        click("hourNextButton");
        click("minutePrevButton");
        Assert.Equal("00:55", picker.FormattedDate);
        click("minuteNextButton");
        click("hourPrevButton");
        click("minuteNextButton");
        Assert.Equal("23:05", picker.FormattedDate);
        click("submitButton");
        Assert.False(picker.gameObject.activeSelf);

        picker.Cancelable = true;
        picker.Show();
        click("titleLabel");
        Assert.True(picker.gameObject.activeSelf);
        click("background");
        Assert.Equal(UIWindow.State.Hidden, picker.Window.Status);
        picker.Show();
        click("cancelButton");
        Assert.Equal(new[] { "submit 23:05", "cancel", "cancel" }, log);
    }

    public class Row : ISizeableItem
    {
        public int Id;
        public Vector2 Size => new Vector2(100, 100);
    }

    public class RowView : VirtualScrollRect.ScrollCursorItem<RowCursor, RowDrop, Row> { }

    public class RowCursor : BetterScrollRectCursor<RowDrop, Row> { }

    public class RowDrop : BetterScrollRectDrop<Row> { }

    [Fact]
    public void ABetterScrollRectRecyclesAFewViewsOverItsAdapterAndDropsRowsDraggedOut()
    {
        var list = Add<BetterScrollRect>("List", canvas, 100, 300);
        var cursors = list.gameObject.AddComponent<BetterScrollRectCursorManager>();
        list.viewport = Add<RectTransform>("Viewport", list.transform, 100, 300);
        list.content = Add<RectTransform>("Content", list.viewport, 100, 500);
        list.horizontal = false;
        list.scrollSensitivity = 10;
        Set(list, "itemPool", Pool<PooleableBehaviour>("Rows", canvas, list.content, typeof(RowView)));
        cursors.CursorPool = Pool<PooleableBehaviour>("Cursors", canvas, canvas, typeof(RowCursor));
        cursors.DropPool = Pool<PooleableBehaviour>("Drops", canvas, canvas, typeof(RowDrop));
        Play();
        var adapter = new FilteredListAdapter<Row>(list.content, Enumerable.Range(0, 10).Select(i => new Row { Id = i }).ToList());
        Func<string> shown = () => Of(list.content.GetComponentsInChildren<RowView>(), v => v.Data.Id);

        list.Init(adapter);
        Assert.Equal("0 1 2 3 4", shown());
        list.OnScroll(new PointerEventData(EventSystem.current) { scrollDelta = new Vector2(0, -25) });
        Frame();
        Assert.Equal("1 2 3 4 5", shown());
        Assert.Equal(150, list.content.anchoredPosition.y);
        adapter.SetFilter(row => row.Id % 3 == 0);
        Assert.Equal("0 3 6 9", shown());
        adapter.SetSortComparison((a, b) => b.Id.CompareTo(a.Id));
        Assert.Equal("9 6 3 0", shown());

        Host.Execute("drag Canvas/List/Viewport/Content/RowsPrefab(Clone) 0 -400");
        var drop = cursors.DropPool.GetUsedItems<RowDrop>().Single();
        Assert.Equal(9, drop.Data.Id);
        Assert.Equal(new Vector3(0, -250, 0), drop.transform.localPosition);
        Assert.Equal(0, cursors.CursorPool.UsedItemCount);
        Assert.True(list.IsEnabled);
    }

    [Fact]
    public void AnAccordionOpensOneElementAtATimeToItsHeaderAndContent()
    {
        new GameObject("Controllers").AddComponent<AccessibilityController>();
        var accordion = Add("Accordion", canvas, typeof(Accordion)).GetComponent<Accordion>();
        accordion.OffSprite = Sprite.Create(new Texture2D(8, 8, TextureFormat.ARGB32, false), new Rect(0, 0, 8, 8), Vector2.zero);
        var elements = Enumerable.Range(0, 2).Select(i => Add("Element" + i, accordion.transform, typeof(AccordionElement)).GetComponent<AccordionElement>()).ToList();
        foreach (var element in elements)
        {
            element.Header = Add<VerticalLayoutGroup>("Header", element.transform);
            Add<RectTransform>("Title", element.Header.transform, 300, 40);
            element.Content = Add<VerticalLayoutGroup>("Content", element.transform);
            Add<RectTransform>("Body", element.Content.transform, 280, 200);
            element.Toggle = Add<Toggle>("Toggle", element.transform);
            element.Toggle.group = accordion.GetComponent<ToggleGroup>();
        }
        Play();
        var sizes = new List<Vector2>();
        elements[1].OnLayoutChanged += (sender, size) => sizes.Add(size);
        Func<string> heights = () => Of(elements, e => e.GetComponent<LayoutElement>().preferredHeight);

        Host.Execute("click Canvas/Accordion/Element0/Toggle");
        Host.Wait(0.6f);
        Assert.Equal("240 -1", heights());
        Assert.Same(accordion.OffSprite, elements[0].Icon.sprite);
        Host.Execute("click Canvas/Accordion/Element1/Toggle");
        Assert.Equal(new[] { new Vector2(300, 240) }, sizes);
        Host.Wait(0.1f);
        Assert.InRange(elements[0].GetComponent<LayoutElement>().preferredHeight, 41, 239);
        Host.Wait(0.5f);
        Assert.Equal("40 240", heights());
        Assert.Null(elements[0].Icon.sprite);
    }

    [Fact]
    public void ABetterToggleGroupReportsEachNewlyActiveToggle()
    {
        var group = Add("Options", canvas, typeof(BetterToggleGroup)).GetComponent<BetterToggleGroup>();
        for (var i = 0; i < 3; i++)
            Add<Toggle>("Option" + i, group.transform).group = group;
        group.GetComponentInChildren<Toggle>().isOn = true;
        Play();
        var changes = new List<string>();
        group.OnChange += toggle => changes.Add(toggle.name);

        foreach (var option in new[] { "Option1", "Option2", "Option0" })
            Host.Execute("click Canvas/Options/" + option);
        Assert.Equal(new[] { "Option1", "Option2", "Option0" }, changes);
    }

    private static UITabGroup TabGroup(string name, Transform parent, int tabs)
    {
        var group = Add("Tabs", parent, typeof(UITabGroup)).GetComponent<UITabGroup>();
        group.SelectedBackground = Red;
        group.DefaultBackground = Color.white;
        for (var i = 0; i < tabs; i++)
        {
            var tab = Add(name + i, group.transform, typeof(Image), typeof(UITab)).GetComponent<UITab>();
            Set(tab, "background", new Graphic[] { tab.GetComponent<Image>() });
        }
        return group;
    }

    [Fact]
    public void ATabGroupSelectsOneTabAndANestedGroupSelectsThroughItsParentTab()
    {
        var group = TabGroup("Tab", canvas, 3);
        var sub = TabGroup("Sub", group.transform.Find("Tab2"), 2);
        group.GetComponentsInChildren<UITab>()[1].StartsSelected = true;
        Play();
        Frame();
        var log = new List<string>();
        group.OnSelectionChanged += (sender, tab) => log.Add(tab.name + (tab.UserTriggered ? " by click" : ""));
        Func<UITabGroup, string> colours = g => Of(g.Tabs, t => t.GetComponent<Image>().color == Red ? t.name : "-");
        Assert.Equal(1, group.SelectedIndex);
        Assert.Equal("- Tab1 -", colours(group));

        Host.Execute("click Canvas/Tabs/Tab0");
        Host.Execute("click Canvas/Tabs/Tab2/Tabs/Sub1");
        Assert.Equal("- - Tab2 | - Sub1", colours(group) + " | " + colours(sub));
        group.SelectedIndex = 0;
        Assert.Equal(-1, sub.SelectedIndex);
        Assert.Equal("- -", colours(sub));
        Assert.Equal(new[] { "Tab0 by click", "Tab2", "Tab0" }, log);
    }

    public class PageItem : UIPaginationItem
    {
        protected override string StartText => "<<";
        protected override string EndText => ">>";
        protected override string PreviousText => "<";
        protected override string NextText => ">";
        protected override string EllipseText => "...";
    }

    [Fact]
    public void APaginationShowsPagesAroundTheCurrentOneAndAClickedPageBecomesCurrent()
    {
        var pagination = Add("Pages", canvas, typeof(UIPagination)).GetComponent<UIPagination>();
        var pool = Pool<PooleableBehaviour>("Items", canvas, pagination.transform, typeof(PageItem));
        Set(pagination, "pool", pool);
        Play();
        var pages = new List<int>();
        pagination.OnPageChanged += (sender, page) => pages.Add(page);
        Func<string> labels = () => Of(pool.GetUsedItems<PageItem>(), i => i.Label.text) + " | " + ((PageItem)pagination.GetComponent<UITabGroup>().SelectedItem).Label.text;
        Func<string, PageItem> item = label => pool.GetUsedItems<PageItem>().First(i => i.Label.text == label);

        pagination.Init(40);
        Frame();
        Assert.Equal("<< < 1 2 3 4 5 ... 9 10 > >> | 1", labels());
        Click(item("5"));
        Assert.Equal("<< < 1 2 3 4 5 6 7 8 9 10 > >> | 5", labels());
        Click(item(">>"));
        Assert.Equal("<< < 1 2 ... 6 7 8 9 10 > >> | 10", labels());
        Click(item("..."));
        Click(item("<"));
        Assert.Equal(new[] { 0, 4, 9, 8 }, pages);
        Assert.Equal(8, pagination.CurrentPage);
    }

    public class Item : MonoBehaviour, IData<Row>, IPooleableItem
    {
        public Row Data;
        public string Log = "";
        public void SetData(Row data) => Data = data;
        public void UnsetData() => Data = null;
        public bool CompareData(Row data) => Data == data;
        public void OnInitialized() => Log += "i";
        public void OnRetrieved() => Log += "r";
        public void OnReturned() => Log += "u";
    }

    [Fact]
    public void APoolLendsClonesOfItsPrefabAndTakesThemBackUnsetAndReset()
    {
        var list = Add("List", canvas);
        var pool = Pool<PooleableDataBehaviour>("Pool", canvas, list.transform, typeof(Item));
        pool.InitialSize = 2;
        Play();
        var loaded = 0;
        pool.OnItemLoaded += (sender, go) => loaded++;
        Assert.Equal("i i", Of(list.GetComponentsInChildren<Item>(true), i => i.Log));

        pool.Load<Item, Row>(Enumerable.Range(0, 3).Select(i => new Row { Id = i }));
        var used = pool.GetUsedItems<Item>();
        Assert.Equal("0ir 1ir 2ur 3", Of(used, i => i.Data.Id + i.Log) + " " + loaded);
        used[2].transform.localPosition = Vector3.one;
        pool.Return(used[2]);
        Assert.Equal(2, pool.UsedItemCount);
        Assert.False(used[2].gameObject.activeSelf);
        Assert.Null(used[2].Data);
        Assert.Equal(Vector3.zero, used[2].transform.localPosition);

        pool.Load<Item, Row>(new[] { new Row { Id = 7 } });
        Assert.Equal(7, pool.GetUsedItems<Item>().Single().Data.Id);
        Assert.Equal("False False True", Of(list.GetComponentsInChildren<Item>(true).OrderBy(i => i.Data != null), i => i.gameObject.activeSelf));
    }

    public class Counter : MonoBehaviour
    {
        public int Frames;
        public System.Collections.IEnumerator Count() { while (true) { Frames++; yield return null; } }
    }

    [Fact]
    public void ComponentPoolsHandBackWhatWasReturnedAndStopItsWork()
    {
        Play();
        var holder = new GameObject("Holder");
        IPool<AudioSource> sources = new ComponentPool<AudioSource>(holder, 1);
        var source = sources.Get();
        sources.Return(source);
        Assert.Same(source, sources.Get());

        IPool<Counter> counters = new MonoBehaviourPool<Counter>(holder, 1);
        var counter = counters.Get();
        counter.StartCoroutine(counter.Count());
        Host.Wait(0.1f);
        counters.Return(counter);
        var frames = counter.Frames;
        Host.Wait(0.1f);
        Assert.Equal(frames + " False", counter.Frames + " " + counter.enabled);
        Assert.Same(counter, counters.Get());
        Assert.True(counter.enabled);
    }

    [Fact]
    public void AnAudioClipPoolPlaysItsClipAndTakesTheSourceBackWhenItEnds()
    {
        var sounds = Add("Sounds", canvas, typeof(AudioClipPool)).GetComponent<AudioClipPool>();
        sounds.AudioClip = AudioClip.Create("beep", 22050, 1, 44100, false);
        sounds.Container = sounds.transform;
        Play();
        var returned = 0;

        var source = sounds.Get(true, true, () => returned++);
        Assert.True(source.isPlaying && source.clip == sounds.AudioClip && sounds.UsedItemCount == 1);
        Host.Wait(0.6f);
        Assert.Equal("1 0 False False", string.Join(" ", returned, sounds.UsedItemCount, source.gameObject.activeSelf, source.isPlaying));
    }

    public class BigRow : Row { }

    [Fact]
    public void APoolMapperResolvesADataTypeToThePoolWhosePrefabCarriesItsView()
    {
        var views = Pool<PooleableBehaviour>("Views", canvas, canvas, typeof(Item));
        var labels = Pool<PooleableBehaviour>("Labels", canvas, canvas, typeof(Text));
        Play();
        var mapper = new PoolMapper(new[] { labels, views });

        Assert.True(mapper.Bind<Row, Item>() && mapper.BindDefault<Text>());
        Assert.False(mapper.Bind<string, Image>());
        Assert.Same(views, mapper.Resolve(new Row()));
        Assert.Same(views, mapper.Resolve(new BigRow()));
        Assert.Same(labels, mapper.Resolve("text"));
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, true)]
    [InlineData(RuntimePlatform.WebGLPlayer, false)]
    public void PhoneHelpersEnlargeTheirObjectsAndShowOrHideThemOnAPhone(RuntimePlatform platform, bool phone)
    {
        Application.platform = platform;
        Add("Controllers", null, typeof(LoaderManager), typeof(FacebookController), typeof(DownloadManager), typeof(AppLogic));
        var label = Add<Text>("Label", canvas);
        label.gameObject.AddComponent<UIMobileFontSize>();
        var button = Add<RectTransform>("Button", canvas, 100, 40);
        Set(button.gameObject.AddComponent<UIMobileRectTransformSizeMultiplier>(), "multiplyFactor", 1.5f);
        var cell = Add<LayoutElement>("Cell", canvas);
        cell.preferredWidth = 80;
        cell.gameObject.AddComponent<UIMobileSizeMultiplier>();
        var line = Add("Line", canvas, typeof(UIMobileLinePosition));
        var dialog = Add("Dialog", canvas, typeof(UIDialogMobileSize)).GetComponent<VerticalLayoutGroup>();
        var shown = new[] { typeof(UIActivateOrDesactivateOnMobile), typeof(UIActivoOrDesactiveOnWebPlatform), typeof(UIOnlyWebGameObject) }
            .Select(type => Add(type.Name, canvas, type)).ToList();
        Play();

        Assert.Equal(phone ? "28 (150.0, 60.0) 240 41.5 75 50" : "14 (100.0, 40.0) 80 0 0 0",
            string.Join(" ", label.fontSize, button.sizeDelta, cell.preferredWidth, line.transform.localPosition.x, dialog.padding.left, dialog.spacing));
        Assert.Equal(phone ? "False True False" : "True False True", Of(shown, go => go.activeSelf));
    }

    [Fact]
    public void StretchFitsAPictureIntoItsBoundsAndARaycastMaskLetsClicksThroughClearPixels()
    {
        var bounds = Add<RectTransform>("Bounds", canvas);
        var photo = Add<RawImage>("Photo", bounds);
        photo.texture = new Texture2D(200, 100, TextureFormat.ARGB32, false);
        var stretch = photo.gameObject.AddComponent<StretchRawImage>();
        Set(stretch, "bounds", bounds);
        var icon = Add<Image>("Icon", bounds);
        var texture = new Texture2D(100, 200, TextureFormat.ARGB32, false);
        texture.ReadPixels(new Rect(0, 0, 50, 200), 0, 0);
        icon.sprite = Sprite.Create(texture, new Rect(0, 0, 100, 200), Vector2.zero);
        Set(icon.gameObject.AddComponent<StretchImage>(), "bounds", bounds);
        var mask = icon.gameObject.AddComponent<RaycastMask>();
        Play();

        Assert.Equal(new Vector2(100, 50), photo.rectTransform.sizeDelta);
        stretch.Scale = ScaleMode.ScaleAndCrop;
        Assert.Equal(new object[] { new Vector2(100, 100), new Rect(0.25f, 0, 0.5f, 1) }, new object[] { photo.rectTransform.sizeDelta, photo.uvRect });
        photo.texture = new Texture2D(100, 400, TextureFormat.ARGB32, false);
        Frame();
        Assert.Equal(new Rect(0, 0.375f, 1, 0.25f), photo.uvRect);
        Assert.Equal(new Vector2(50, 100), icon.rectTransform.sizeDelta);
        Assert.True(mask.IsRaycastLocationValid(new Vector2(-10, 0), null));
        Assert.False(mask.IsRaycastLocationValid(new Vector2(10, 0), null));
    }

    [Fact]
    public void LayoutHelpersFollowTheObjectsTheyWatch()
    {
        var content = Add<RectTransform>("Content", canvas, 250, 1000);
        var scroll = Add("Scroll", canvas, typeof(ScrollRect), typeof(UIScrollRectAutoSlide), typeof(LayoutElement), typeof(UIScrollHorizontalFit));
        scroll.GetComponent<ScrollRect>().content = content;
        Set(scroll.GetComponent<UIScrollRectAutoSlide>(), "contentRectTransform", content);
        Set(scroll.GetComponent<UIScrollHorizontalFit>(), "contentRectTransform", content);
        var follower = Add("Follower", canvas, typeof(UIDisableWithGameObject));
        Set(follower.GetComponent<UIDisableWithGameObject>(), "otherGameObject", content.gameObject);
        var popup = Add("Popup", content, typeof(UIBringToFront), typeof(TutorialLanguageAnchorFixer));
        Set(popup.GetComponent<UIBringToFront>(), "root", canvas);
        var glass = Add("Glass", canvas, typeof(Glass)).GetComponent<Glass>();
        Set(glass, "width", 64);
        Play();

        content.sizeDelta = new Vector2(300, 1200);
        Frame();
        Assert.Equal(300, scroll.GetComponent<LayoutElement>().preferredWidth);
        Assert.Equal(1 - 200 / 1200f, scroll.GetComponent<ScrollRect>().verticalNormalizedPosition, 4);
        Assert.True(popup.transform.parent == canvas && ((RectTransform)popup.transform).anchorMin == Vector2.one);
        popup.SetActive(false);
        Add("Later", canvas);
        popup.SetActive(true);
        Assert.Equal(canvas.childCount - 1, popup.transform.GetSiblingIndex());
        content.gameObject.SetActive(false);
        Frame();
        Assert.False(follower.activeSelf);
        Assert.Same(glass.ZoomCamera.targetTexture, glass.RawImage.texture);
        Assert.Equal(new Vector3(64, Screen.height, 0.5f), new Vector3(glass.RawImage.texture.width, glass.RawImage.texture.height, glass.ZoomCamera.orthographicSize));
    }

    [Fact]
    public void LocalizedLabelsFollowTheCultureAndTheAnimatedOnesFadeThroughTheChange()
    {
        Scenes.SetPaths(folder);
        var controllers = Add("Controllers", null, typeof(LoaderManager), typeof(Config), typeof(LocaleManager));
        var locale = controllers.GetComponent<LocaleManager>();
        var labels = new[] { typeof(I18nUILocaleText), typeof(I18nUILocaleAnimatedText), typeof(I18nUICustomAnimatedText) }
            .Select(type => Add<Text>(type.Name, canvas)).ToList();
        labels[0].gameObject.AddComponent<I18nUILocaleText>().ChangePopupId("ui_accept");
        labels[1].gameObject.AddComponent<I18nUILocaleAnimatedText>().ChangePopupId("ui_cancel");
        labels[2].gameObject.AddComponent<I18nUICustomAnimatedText>();
        Host.EndScene();
        controllers.GetComponent<LoaderManager>().InsertBefore(null, controllers.GetComponent<Config>());
        controllers.GetComponent<LoaderManager>().InsertBefore(null, locale);
        controllers.GetComponent<LoaderManager>().Init();
        Assert.True(Host.WaitUntil(() => locale.Loaded, 5));
        Frame();
        labels[2].GetComponent<I18nUICustomAnimatedText>().Init(locale.GetText("ui_share"));
        Assert.Equal("Aceptar Cancelar Compartir", Of(labels, t => t.text));

        locale.CurrentCulture = locale["en"];
        Host.Wait(0.5f);
        Assert.Equal("OK Cancelar Compartir", Of(labels, t => t.text));
        Assert.InRange(labels[1].color.a, 0.01f, 0.99f);
        Host.Wait(0.5f);
        Assert.Equal("OK Cancel Share", Of(labels, t => t.text));
        Host.Wait(0.6f);
        Assert.Equal(1f, labels[2].color.a);
    }

    [Fact]
    public void ATextFaderSwapsAtTheMidpointToTheLatestTextAskedFor()
    {
        Play();
        var label = Add<Text>("Label", canvas);
        var fader = new UITextFader(label);
        var swaps = 0;
        fader.OnTextChanged += sender => swaps++;

        fader.Text = "A";
        fader.Text = "B";
        Host.Wait(0.3f);
        fader.Text = "C";
        Host.Wait(0.5f);
        Assert.Equal("C 1", label.text + " " + swaps);
        Host.Wait(0.3f);
        // Past the midpoint a new text plays back from the mirrored point of the fade-out.
        fader.Text = "D";
        Host.Wait(0.4f);
        Assert.Equal("D 2", label.text + " " + swaps);
        Host.Wait(0.8f);
        Assert.Equal(1f, label.color.a);
    }

    [Fact]
    public void FeedbackWidgetsAnimateOverTime()
    {
        var spinner = Add("Spinner", canvas, typeof(UILoadingIndicator)).GetComponent<UILoadingIndicator>();
        var dots = Enumerable.Range(0, 3).Select(i => Add<Image>("Dot" + i, spinner.transform)).ToArray();
        Set(spinner, "icons", dots);
        Set(spinner, "startColor", Red);
        Set(spinner, "endColor", Color.white);
        Set(spinner, "animTime", 1f);
        var toast = Add("Toast", canvas, typeof(UIFadeInOut)).GetComponent<UIFadeInOut>();
        Play();
        var log = new List<string>();
        toast.OnFadeIn += () => log.Add("in " + toast.GetComponent<CanvasGroup>().interactable);
        toast.OnFadeOut += () => log.Add("out");
        Func<string> lit = () => Of(dots, d => d.color == Color.white ? "-" : "r");

        Assert.Equal("- - -", lit());
        Host.Wait(0.55f);
        Assert.Equal("r - -", lit());
        Host.Wait(0.5f);
        Assert.Equal("r r -", lit());
        Host.Wait(1.1f);
        Assert.Equal("r - r", lit());

        toast.FadeInOut();
        Host.Wait(1.05f);
        Assert.Equal(new[] { "in True" }, log);
        Host.Wait(1.05f);
        Assert.False(toast.gameObject.activeSelf);
        Assert.Equal(new[] { "in True", "out" }, log);
    }

    public class Bridge : Plugin<Bridge>
    {
        public Bridge() : base(typeof(BridgeListener)) { }
    }

    public class BridgeListener : MonoBehaviour
    {
        public string Page;
        public void OnPageStarted(string url) => Page = url;
    }

    public class LinuxBridge : LinuxPlugin
    {
        public LinuxBridge(string listener) : base(listener) { }
        public void Started(string url) => SendMessage("OnPageStarted", url);
    }

    [Fact]
    public void APluginsListenerObjectReceivesWhatItsPlatformPluginSends()
    {
        Play();
        var name = Plugin<Bridge>.Instance.ListenerName;
        var native = new LinuxBridge(name);
        native.Started("http://127.0.0.1/");

        Assert.Equal("BridgeEventsListener", native.GetListenerName());
        Assert.Equal("http://127.0.0.1/", GameObject.Find(name).GetComponent<BridgeListener>().Page);
        Assert.Contains("[LinuxBridge] Not implemented on this platform: WebGLPlayer", new PluginException(native).Message);
    }
}
