/*
 * Animates text swaps on a UI Text with one reusable DOTween sequence: fade to transparent, then
 * at the midpoint pass the latest target text to the callback and raise OnTextChanged, then fade
 * back in. The sequence is built paused and not auto-killed, so the Text setter can replay it with
 * Goto for each change.
 */
using DG.Tweening;
using System;
using UnityEngine.UI;

public class UITextFader
{
    private const float defaultAnimTime = 0.75f;

    #region Events

    public event TextHandler OnTextChanged;

    #endregion Events

    private readonly Sequence sequence;
    #region Constructors

    public UITextFader(Text label)
        : this(label, defaultAnimTime, delegate (string text)
        {
            label.text = text;
        })
    {

    }

    public UITextFader(Text label, Action<string> callback)
        : this(label, defaultAnimTime, callback)
    {

    }
    public UITextFader(Text text, float animTime, Action<string> callback)
    {
        this.callback = callback;

        sequence = DOTween.Sequence()
        .Append(text.DOFade(0, animTime))
        .AppendCallback(delegate ()
        {
            if (callback != null)
                callback(targetText);

            if (OnTextChanged != null) OnTextChanged(this);
        })
        .Append(text.DOFade(1, animTime))
        .SetAutoKill(false)
        .Pause();
    }
    #endregion Constructors

    #region Properties

    public float RemainingTime
    {
        get
        {
            return (1 - sequence.ElapsedPercentage()) * sequence.Duration();
        }
    }

    private string targetText;
    private readonly Action<string> callback;
    public string Text
    {
        get
        {
            return targetText;
        }
        set
        {
            // While no text has been set, the value is applied at once without fading.
            if (string.IsNullOrEmpty(targetText))
            {
                targetText = value;

                if (callback != null) callback(targetText);
                return;
            }

            if (targetText == value)
                return;

            targetText = value;
            var delay = 0f;
            // Mid-fade before halfway nothing more is needed, since the midpoint callback will
            // read the new target; past halfway it jumps to the remaining time, e.g. at 80% of the
            // default 1.5 s, Goto(0.3); when idle it plays from the start.
            if (sequence.IsPlaying())
                if (sequence.ElapsedPercentage() > 0.5f)
                    delay = RemainingTime;
                else
                    return;
            sequence.Goto(delay, true);
        }
    }

    #endregion Properties

    /// <summary>
    /// Sets the text without any fade, whatever was set before.
    /// </summary>
    public void Init(string text)
    {
        targetText = text;
        if (callback != null)
            callback(targetText);
    }
    #region Delegates

    public delegate void TextHandler(UITextFader sender);

    #endregion Delegates
}
