// Stands in for UnityEngine.UI's graphics: Graphic, Image, RawImage and Text. They keep what the app sets (colour,
// sprite, texture, text...); nothing is drawn, and the plain renderer (Host "show") prints the Text.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps the settings that the UI graphics are given (colour, raycast flag, sprite, texture,
    /// fill amount, text) and draws nothing; SetNativeSize sizes an Image's rect from its sprite's
    /// rect, or a RawImage's rect from its texture scaled by uvRect.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        float fill = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

        public override void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    public class Text : Graphic
    {
        string value = "";
        public string text { get { return value; } set { this.value = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMaxSize { get; set; } = 40;
    }
}
