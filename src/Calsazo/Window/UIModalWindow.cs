using System;
using UnityEngine;
using UnityEngine.UI;

namespace Calsazo.Window
{
    /// <summary>
    /// A message with an accept button and, when a cancel callback is given, a cancel button.
    /// Either button hides the window and then runs its callback.
    /// </summary>
    public class UIModalWindow : UIBaseScreen
    {
        [SerializeField]
        private Text messageLabel;
        [SerializeField]
        private Button acceptButton;
        [SerializeField]
        private Button cancelButton;

        private Action onAccept;
        private Action onCancel;

        protected override void Awake()
        {
            base.Awake();
            acceptButton.onClick.AddListener(() => Close(onAccept));
            cancelButton.onClick.AddListener(() => Close(onCancel));
        }

        public void Show(string message, Action onAccept)
        {
            Show(message, onAccept, null);
        }

        public void Show(string message, Action onAccept, Action onCancel)
        {
            this.onAccept = onAccept;
            this.onCancel = onCancel;
            messageLabel.text = message;
            cancelButton.gameObject.SetActive(onCancel != null);
            Show();
        }

        private void Close(Action callback)
        {
            Hide();
            if (callback != null)
                callback();
        }
    }
}
