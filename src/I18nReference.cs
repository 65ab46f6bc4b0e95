using System;
using UnityEngine;

/// <summary>
/// The id of a text of the texts file ("groupId_textId"), as set in the scene.
/// </summary>
[Serializable]
public class I18nReference
{

    #region Fields

    [SerializeField, I18n]
    private string textId;

    #endregion

    #region Properties

    public string TextId
    {
        get { return textId; }
        set { textId = value; }
    }

    #endregion

}
