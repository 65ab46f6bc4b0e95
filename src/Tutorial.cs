using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The desktop tutorial: its steps one at a time from the first, the next button moving on and, on
/// the last step, finishing it as skip does.
/// </summary>
public class Tutorial : BaseTutorial
{
    [SerializeField]
    private GameObject[] steps;
    [SerializeField]
    private Button nextButton;

    private int current;

    protected override void Awake()
    {
        base.Awake();
        nextButton.onClick.AddListener(() =>
        {
            if (current + 1 < steps.Length)
            {
                SetStep(current + 1);
            }
            else
            {
                Completed = true;
                Hide();
            }
        });
    }

    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);
        SetStep(0);
    }

    private void SetStep(int index)
    {
        current = index;
        for (int i = 0; i < steps.Length; i++)
            steps[i].SetActive(i == index);
    }
}
