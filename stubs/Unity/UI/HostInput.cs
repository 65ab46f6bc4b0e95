// Stands in for the event system's input module and for the screen: the host's pointer, typing and choosing
// commands reach the UI handlers through ExecuteEvents as Unity's StandaloneInputModule sends them, and `show` and
// `inspect` are the plain renderer (README.md, "Input").
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

namespace UnityEngine
{
    public static partial class Host
    {
        static GameObject hovered;           // the object the pointer is over: the last one a pointer command named
        static PointerEventData pressData;   // the press of `press`, until `release`

        // The pointer reaches active objects under no CanvasGroup that blocks raycasts, unless all the graphics they
        // draw (theirs and their children's) are no raycast targets, as Unity's raycaster skips those.
        static bool Reachable(GameObject target, string command)
        {
            bool ok = target.activeInHierarchy;
            for (Transform t = target.transform; ok && t != null; t = t.parent)
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.blocksRaycasts) ok = false;
            Graphic[] graphics = target.GetComponentsInChildren<Graphic>();
            if (ok && graphics.Length > 0 && Array.TrueForAll(graphics, g => !g.enabled || !g.raycastTarget)) ok = false;
            if (!ok) Out.WriteLine(command + ": " + target.name + " is inactive, blocked or no raycast target");
            return ok;
        }

        // The pointer goes to the target's pivot, or to a point of its rect from the rect's bottom-left corner: exit
        // to the objects it leaves, enter to those it comes into.
        static PointerEventData Pointer(GameObject target, Vector2? point = null)
        {
            Vector3 p = target.transform.position;
            if (point != null && target.transform is RectTransform rect) p = rect.TransformPoint(rect.rect.min + point.Value);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = new Vector2(p.x, p.y) };
            data.pressPosition = data.position;
            data.pointerCurrentRaycast = new RaycastResult { screenPosition = data.position };
            if (hovered != target)
            {
                List<GameObject> left = Chain(hovered), entered = Chain(target);
                foreach (GameObject go in left)
                    if (!entered.Contains(go)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
                data.pointerEnter = hovered = target;
                foreach (GameObject go in entered)
                    if (!left.Contains(go)) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
            }
            data.pointerEnter = target;
            return data;
        }

        static List<GameObject> Chain(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        // Down bubbles to the first handler; that object (or else the click handler) becomes the pressed one.
        static PointerEventData Down(GameObject target, Vector2? point = null)
        {
            PointerEventData data = Pointer(target, point);
            GameObject handler = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            data.pointerPress = handler != null ? handler : ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            return data;
        }

        // Up goes to the pressed object; a click follows when it is also the click handler over the target.
        static void Up(GameObject target, PointerEventData data, bool click)
        {
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (click && data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            data.pointerPress = null;
        }

        static partial void PointerClick(GameObject target, Vector2? point)
        {
            if (Reachable(target, "click") && Hit(target, point)) Up(target, Down(target, point), true);
        }

        // At a point, a raycast filter of the object or of a parent (a mask's clear pixels) may let the pointer
        // through, as Unity's raycaster asks them.
        static bool Hit(GameObject target, Vector2? point)
        {
            if (point == null || !(target.transform is RectTransform rect)) return true;
            Vector3 p = rect.TransformPoint(rect.rect.min + point.Value);
            for (Transform t = target.transform; t != null; t = t.parent)
                foreach (ICanvasRaycastFilter filter in t.GetComponents<ICanvasRaycastFilter>())
                    if (!filter.IsRaycastLocationValid(new Vector2(p.x, p.y), null))
                    {
                        Out.WriteLine("click: " + target.name + " lets the pointer through there");
                        return false;
                    }
            return true;
        }

        static partial void PointerPress(GameObject target)
        {
            if (Reachable(target, "press")) pressData = Down(target);
        }

        static partial void PointerRelease(GameObject target)
        {
            PointerEventData data = pressData;
            pressData = null;
            if (data != null) Up(target, data, false);
            else if (Reachable(target, "release")) ExecuteEvents.ExecuteHierarchy(target, Pointer(target), ExecuteEvents.pointerUpHandler);
        }

        // Press, then begin-drag, one drag step of delta and end-drag to the first drag handler up from the target,
        // then release (no click). Once the drag begins, a pressed object that isn't the dragged one gets its up.
        static partial void PointerDrag(GameObject target, Vector2 delta)
        {
            if (!Reachable(target, "drag")) return;
            PointerEventData data = Down(target);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (data.pointerDrag == null) { Up(target, data, false); return; }
            data.dragging = true;
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
            if (data.pointerPress != data.pointerDrag)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                data.pointerPress = null;
            }
            data.delta = delta;
            data.position = data.position + delta;
            data.pointerCurrentRaycast = new RaycastResult { screenPosition = data.position };
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            data.delta = Vector2.zero;
            Up(target, data, false);
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
        }

        // The wheel over the object the pointer is on. AMOUNT is in Input.GetAxis("Mouse ScrollWheel") units
        // (0.1 a notch), scrollDelta in notches.
        static partial void PointerScroll(float amount)
        {
            if (hovered == null || !hovered.activeInHierarchy) return;
            Vector3 p = hovered.transform.position;
            PointerEventData data = new PointerEventData(EventSystem.current) { position = new Vector2(p.x, p.y), scrollDelta = new Vector2(0f, amount * 10f) };
            ExecuteEvents.ExecuteHierarchy(hovered, data, ExecuteEvents.scrollHandler);
        }

        // The field gets the text (onValueChanged) and the host presses Return: onEndEdit comes in the next frame.
        static partial void TypeText(GameObject target, string text)
        {
            InputField field = target.GetComponent<InputField>();
            if (field == null) Out.WriteLine("type: " + target.name + " has no InputField");
            else if (Reachable(target, "type") && field.IsActive() && field.IsInteractable()) field.Type(text);
        }

        // A Dropdown's value (or a Slider's): onValueChanged when it changes.
        static partial void Choose(GameObject target, int value)
        {
            Dropdown dropdown = target.GetComponent<Dropdown>();
            Slider slider = target.GetComponent<Slider>();
            Selectable control = dropdown != null ? dropdown : slider;
            if (control == null) Out.WriteLine("choose: " + target.name + " has no Dropdown or Slider");
            else if (Reachable(target, "choose") && control.IsActive() && control.IsInteractable())
            {
                if (dropdown != null) dropdown.value = value;
                else slider.value = value;
            }
        }

        // The plain renderer: each screen (an active child of an enabled Canvas, not faded out by a CanvasGroup), then
        // below it, indented by depth, every shown object that has a Text to show or is a control, as
        // "path [control]: text"; each enabled camera where the walk meets it; the iPhone's web view while it shows;
        // the cursor while one is set.
        static partial void Show()
        {
            int lines = 0;
            foreach (GameObject root in Engine.roots.ToArray())
                lines += ShowTree(root.transform, "", -1);
            string page = iOSInternal.Shown();
            if (page != null) { Out.WriteLine("WebView: " + page); lines++; }
            if (Cursor.current != null) { Out.WriteLine("Cursor: " + Cursor.current.name); lines++; }
            if (lines == 0) Out.WriteLine("(nothing shown)");
        }

        static int ShowTree(Transform t, string path, int depth)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf) return 0;
            path = path.Length == 0 ? go.name : path + "/" + go.name;
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return 0;
            if (depth < 0 && canvas != null) depth = 0;
            int lines = 0;
            Camera camera = go.GetComponent<Camera>();
            if (camera != null && camera.enabled) lines += ShowCamera(path, camera);
            if (depth >= 0)
            {
                CanvasGroup group = go.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && group.alpha <= 0f) return 0;
                string line = Describe(go);
                if (line != null || depth == 1)
                {
                    Out.WriteLine(new string(' ', 2 * System.Math.Max(0, depth - 1)) + path + line);
                    lines++;
                }
            }
            for (int i = 0; i < t.childCount; i++) lines += ShowTree(t.GetChild(i), path, depth < 0 ? -1 : depth + 1);
            return lines;
        }

        static string Describe(GameObject go)
        {
            Text label = go.GetComponent<Text>();
            string text = label != null && label.enabled ? label.text : "", kind = null;
            Selectable control = go.GetComponent<Selectable>();
            if (control is Toggle toggle) kind = toggle.isOn ? "Toggle on" : "Toggle off";
            else if (control is Slider slider) kind = "Slider " + slider.value;
            else if (control is Dropdown d) kind = "Dropdown " + d.value + (d.value < d.options.Count ? " " + d.options[d.value].text : "");
            else if (control is InputField field) { kind = "InputField"; text = field.text; }
            else if (control is Button) kind = "Button";
            else if (control != null && !(control is Scrollbar)) kind = "Selectable";
            else if (ExecuteEvents.CanHandleEvent<IPointerClickHandler>(go)) kind = "click";
            if (kind != null && control != null && !(control.enabled && control.IsInteractable())) kind += ", not interactable";
            if (kind == null && text.Length == 0) return null;
            return (kind == null ? "" : " [" + kind + "]") + (text.Length == 0 ? "" : ": " + text.Replace("\r", "").Replace("\n", " | "));
        }

        // "path [Camera]: rotation (X, Y, Z) fov F", then the size of each face of its skybox.
        static int ShowCamera(string path, Camera camera)
        {
            Out.WriteLine(path + " [Camera]: rotation " + camera.transform.eulerAngles + " fov " + F1(camera.fieldOfView));
            Skybox skybox = camera.GetComponent<Skybox>();
            if (skybox == null || !skybox.enabled || skybox.material == null) return 1;
            Out.WriteLine(path + "/skybox: " + string.Join(", ", Array.ConvertAll(new[] { "Front", "Back", "Left", "Right", "Up", "Down" },
                side => side + " " + Size(skybox.material.GetTexture("_" + side + "Tex")))));
            return 2;
        }

        static string F1(float value) { return value.ToString("F1", CultureInfo.InvariantCulture); }

        static string Size(Texture texture) { return texture == null ? "none" : texture.width + "x" + texture.height; }

        static string Drawn(Graphic graphic)
        {
            Color32 c = graphic.color;
            return "color #" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2") + ", raycastTarget " + graphic.raycastTarget;
        }

        // The drawn state of one object: whether it is active, then a line for each of its components that draws or
        // places it.
        static partial void Inspect(GameObject target, string path)
        {
            Out.WriteLine(path + ": " + (target.activeInHierarchy ? "active" : "inactive"));
            foreach (Component c in target.components.ToArray())
            {
                string line = c switch
                {
                    RectTransform r => "RectTransform: anchoredPosition " + r.anchoredPosition + ", sizeDelta " + r.sizeDelta + ", localScale " + r.localScale
                        + ", localEulerAngles " + r.localEulerAngles + ", pivot " + r.pivot + ", anchors " + new Vector4(r.anchorMin.x, r.anchorMin.y, r.anchorMax.x, r.anchorMax.y),
                    CanvasGroup g => "CanvasGroup: alpha " + F1(g.alpha),
                    Image i => "Image: " + Drawn(i) + ", sprite " + Size(i.sprite == null ? null : i.sprite.texture),
                    RawImage i => "RawImage: " + Drawn(i) + ", texture " + Size(i.texture) + ", uvRect " + new Vector4(i.uvRect.x, i.uvRect.y, i.uvRect.width, i.uvRect.height),
                    Text text => "Text: " + Drawn(text) + ", fontSize " + text.fontSize,
                    LayoutElement e => "LayoutElement: preferred " + new Vector2(e.preferredWidth, e.preferredHeight),
                    HorizontalOrVerticalLayoutGroup g => "LayoutGroup: padding (" + g.padding.left + ", " + g.padding.right + ", " + g.padding.top + ", "
                        + g.padding.bottom + "), spacing " + F1(g.spacing),
                    VideoPlayer v => "VideoPlayer: url " + v.url + ", prepared " + v.isPrepared + ", playing " + v.isPlaying,
                    _ => null
                };
                if (line != null) Out.WriteLine("  " + line);
            }
        }
    }
}
