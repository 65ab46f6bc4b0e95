/*
 * On mobile platforms, Awake sets the attached VerticalLayoutGroup's padding to 75 on every side
 * and its spacing to 50. Elsewhere the layout keeps its configured values.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(VerticalLayoutGroup))]
public class UIDialogMobileSize : MonoBehaviour
{

	void Awake()
	{
        if (AppLogic.Instance.IsMobilePlatform)
        {
            VerticalLayoutGroup layoutGroup = GetComponent<VerticalLayoutGroup>();
            layoutGroup.padding.top = 75;
            layoutGroup.padding.right = 75;
            layoutGroup.padding.bottom = 75;
            layoutGroup.padding.left = 75;
            layoutGroup.spacing = 50f;
        }
	}

	void Start()
	{
		
	}

	
	void Update()
	{
		
	}
}
