// Stands in for UnityEngine.UI's controls: Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField
// and Dropdown. Their state and events are real (setters raise onValueChanged when the value changes, a ToggleGroup
// keeps one toggle on, a Slider clamps); their look is not drawn. Host pointer input reaches them via ExecuteEvents.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        Graphic target;
        public bool interactable { get; set; } = true;

        // As the editor does when a Selectable is added, the target defaults to the object's own Graphic.
        public Graphic targetGraphic { get { return target != null ? target : target = GetComponent<Graphic>(); } set { target = value; } }

        // Interactable itself and under no CanvasGroup that turns interaction off.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable) return false;
            return true;
        }

        // Unity keeps the selected object in the EventSystem; nothing here reads it.
        public void Select() { }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) Select();
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        ToggleGroup toggleGroup;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null) toggleGroup.Unregister(this);
                toggleGroup = value;
                if (IsActive()) Join();
            }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                bool grouped = toggleGroup != null && IsActive();
                // The last toggle on in a group that doesn't allow switching off stays on.
                if (!value && grouped && !toggleGroup.allowSwitchOff && !toggleGroup.AnyOtherOn(this)) return;
                on = value;
                if (on && grouped) toggleGroup.NotifyToggleOn(this);
                onValueChanged.Invoke(on);
            }
        }

        void Join()
        {
            if (toggleGroup == null) return;
            toggleGroup.Register(this);
            if (on) toggleGroup.NotifyToggleOn(this);
        }

        protected override void OnEnable() { base.OnEnable(); Join(); }

        protected override void OnDisable()
        {
            if (toggleGroup != null) toggleGroup.Unregister(this);
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }

        internal void Register(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        internal void Unregister(Toggle toggle) { toggles.Remove(toggle); }
        internal bool AnyOtherOn(Toggle toggle) { return toggles.Exists(t => t != toggle && t.isOn); }

        // Switches the group's other toggles off (each raising its own onValueChanged).
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }

        public IEnumerable<Toggle> ActiveToggles() { return toggles.FindAll(t => t.isOn); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float min, max = 1f, current;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public float value { get { return current; } set { Set(value); } }

        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        float current, barSize = 0.2f;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get { return barSize; } set { barSize = Mathf.Clamp01(value); } }

        public float value
        {
            get { return current; }
            set
            {
                value = Mathf.Clamp01(value);
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        string current = "";
        bool editing;
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int caretWidth { get; set; } = 1;

        public string text
        {
            get { return current; }
            set
            {
                value = value ?? "";
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        // The host's typing: the field is being edited until Return comes (the host presses it next).
        internal void Type(string typed)
        {
            editing = true;
            text = typed;
            Input.PressKey(KeyCode.Return);
        }

        // While editing, Return or the keypad's Enter ends the edit.
        void Update()
        {
            if (!editing || !(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))) return;
            editing = false;
            onEndEdit.Invoke(current);
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        List<OptionData> list = new List<OptionData>();
        int current;
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get { return list; } set { list = value ?? new List<OptionData>(); } }

        // An index within the options; with no options the value stays put.
        public int value
        {
            get { return current; }
            set
            {
                if (list.Count == 0) return;
                value = Mathf.Clamp(value, 0, list.Count - 1);
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options) list.Add(new OptionData(option));
        }

        // Empties the list and puts the value back to 0 without raising onValueChanged.
        public void ClearOptions()
        {
            list.Clear();
            current = 0;
        }
    }
}
