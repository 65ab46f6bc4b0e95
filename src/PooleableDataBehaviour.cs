using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooleable data behaviour.
/// </summary>
public class PooleableDataBehaviour : PooleableBehaviour
{
  /// <summary>
  /// Load Handler.
  /// </summary>
  public delegate void LoadHandler(PooleableBehaviour sender, GameObject go);

  /// <summary>
  /// Item loaded event.
  /// </summary>
  public event LoadHandler OnItemLoaded;

  #region Methods

  /// <summary>
  /// Load the specified data.
  /// </summary>
  /// <param name="data">Data.</param>
  /// <typeparam name="T">The 1st type parameter.</typeparam>
  /// <typeparam name="U">The 2nd type parameter.</typeparam>
  public void Load<T, U>(IEnumerable<U> data) where T : Component, IData<U>
                                              where U : class, new()
  {
    // Previously used items are returned first, so afterwards exactly one item is in use per
    // element of data. An empty sequence only clears.
    this.Clear();
    foreach (var item in data)
    {
      var instance = this.Get<T>();
      instance.SetData(item);

      this.OnItemLoaded?.Invoke(this, instance.gameObject);
    }
  }

  /// <summary>
  /// Handles the returned.
  /// </summary>
  /// <param name="go">Go.</param>
  protected override void ItemDisable(GameObject go)
  {
    // Data is unset only after initialization, matching the base class. Running this before
    // base.ItemDisable means OnReturned sees an item that already has no data.
    var interfaces = go.GetInterface<IBaseData>();
    if (interfaces != null && this.Initialized)
    {
      interfaces.UnsetData();
    }

    base.ItemDisable(go);
  }
  #endregion
}
