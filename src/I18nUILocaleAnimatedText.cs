/*
 * Routes play-mode label changes through a UITextFader, so the Text fades out, receives the new
 * string via SetText, then fades back in.
 */
using UnityEngine.UI;

public class I18nUILocaleAnimatedText : I18nUILocaleText
{
    private UITextFader textFader;
    protected override void Awake()
    {
        base.Awake();
        textFader = new UITextFader(text, delegate (string targetText)
        {
            SetText(text, targetText);
        });
    }

    protected override void Set(string text)
    {
        textFader.Text = text;
    }
}
