using UnityEngine;
using UnityEngine.UI;

namespace Calsazo.Window
{
    /// <summary>
    /// The screen shown while the app starts (InterfaceManager makes it start visible) and over
    /// later loads, with a label for its text.
    /// </summary>
    public class UISplash : UIBaseScreen
    {
        [SerializeField]
        private Text label;

        public Text Label { get { return label; } }

        public string Text { get { return label.text; } set { label.text = value; } }
    }
}
