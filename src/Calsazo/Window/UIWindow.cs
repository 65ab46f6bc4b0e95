using UnityEngine;

namespace Calsazo.Window
{
    /// <summary>
    /// A window over its target: shows and hides it at once and raises the start and end of each.
    /// Every window starts Hidden; Start shows it when StartsVisible and then reports Initialized.
    /// </summary>
    public class UIWindow : MonoBehaviour
    {
        public enum State
        {
            Showing, Visible, Hiding, Hidden
        }

        public delegate void WindowHandler(UIWindow sender);

        #region Events
        public event WindowHandler OnInit;
        public event WindowHandler OnShowStarted;
        public event WindowHandler OnShow;
        public event WindowHandler OnHideStarted;
        public event WindowHandler OnHide;
        #endregion

        #region Attributes
        [SerializeField]
        private bool startsVisible = false;

        [SerializeField]
        private bool disableOnHidden = true;

        private WindowTarget target;
        #endregion

        #region Properties
        public State Status { get; protected set; } = State.Hidden;

        public bool Initialized { get; private set; }

        public bool StartsVisible { get { return startsVisible; } set { startsVisible = value; } }

        /// <summary>
        /// A hidden window also deactivates its target, once it is initialized (see CallInitHandler).
        /// </summary>
        public bool DisableOnHidden { get { return disableOnHidden && Initialized; } }

        public virtual bool IsBusy { get; set; }

        /// <summary>
        /// What the window shows and hides: its own object.
        /// </summary>
        public WindowTarget Target
        {
            get
            {
                if (target == null)
                    target = new WindowTarget(gameObject);
                return target;
            }
        }
        #endregion

        #region MonoBehaviour
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
            if (StartsVisible)
                Show();
            else
                Hide();

            CallInitHandler();
        }
        #endregion

        #region Public Methods
        public virtual void Show()
        {
            if (Status == State.Visible)
                return;

            Status = State.Showing;
            Target.GameObject.SetActive(true);
            CallShowStartedHandler();

            Status = State.Visible;
            Target.ToggleCanvasGroup(true);
            CallShowHandler();
        }

        /// <summary>
        /// Hiding a hidden window raises nothing and only enforces DisableOnHidden.
        /// </summary>
        public virtual void Hide()
        {
            if (Status == State.Hidden)
            {
                if (DisableOnHidden && Target.GameObject.activeSelf)
                    Target.GameObject.SetActive(false);
                return;
            }

            Status = State.Hiding;
            CallHideStartedHandler();

            Status = State.Hidden;
            Target.ToggleCanvasGroup(false);
            if (DisableOnHidden)
                Target.GameObject.SetActive(false);
            CallHideHandler();
        }
        #endregion

        #region Handlers
        protected void CallInitHandler()
        {
            Initialized = true;
            // A window hidden at its start stays active through that frame and the next, so the behaviours
            // in it start too (UIWindowListener subscribes at the frame's end, a tab's Start ends the next
            // frame); the frame after deactivates it.
            this.InvokeAfterFrames(() => { if (Status == State.Hidden) Hide(); }, 2);
            if (OnInit != null)
                OnInit(this);
        }

        protected void CallShowStartedHandler()
        {
            if (OnShowStarted != null)
                OnShowStarted(this);
        }

        protected void CallShowHandler()
        {
            if (OnShow != null)
                OnShow(this);
        }

        protected void CallHideStartedHandler()
        {
            if (OnHideStarted != null)
                OnHideStarted(this);
        }

        protected void CallHideHandler()
        {
            if (OnHide != null)
                OnHide(this);
        }
        #endregion

        /// <summary>
        /// The window's object seen as what it shows: its transforms and the canvas group that
        /// takes input only while the window is visible.
        /// </summary>
        public class WindowTarget
        {
            public GameObject GameObject { get; private set; }

            public Transform Transform { get { return GameObject.transform; } }

            public RectTransform RectTransform { get { return GameObject.transform as RectTransform; } }

            public WindowTarget(GameObject gameObject)
            {
                GameObject = gameObject;
            }

            public void ToggleCanvasGroup(bool visible)
            {
                var canvasGroup = GameObject.GetComponent<CanvasGroup>();
                if (!canvasGroup)
                    canvasGroup = GameObject.AddComponent<CanvasGroup>();
                canvasGroup.interactable = visible;
                canvasGroup.blocksRaycasts = visible;
            }
        }
    }
}
