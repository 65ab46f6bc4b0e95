using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooleable behaviour.
/// </summary>
public class PooleableBehaviour : PooleableBaseBehaviour
{
  /// <summary>
  /// Gets the prefab.
  /// </summary>
  /// <value>The prefab.</value>
  public GameObject Prefab { get => this.prefab; set => this.prefab = value; }

  /// <summary>
  /// The prefab.
  /// </summary>
  [SerializeField]
  private GameObject prefab;

  #region Methods

  /// <summary>
  /// Initializes the pool.
  /// </summary>
  protected override void InitializePool()
  {
    // Passes Container, prefab and initialSize to the pool. Its disable and activate hooks go to
    // ItemDisable and ItemActivate, so subclass overrides such as the data-unsetting one are the
    // ones that run.
    this.Pool = new GameObjectPool(this.Container, this.prefab, true, this.initialSize, null,
      go => this.ItemDisable(go),
      go => this.ItemActivate(go), null, false);
  }

  /// <summary>
  /// Gets the list of used items.
  /// </summary>
  /// <returns>The used items.</returns>
  public virtual List<T> GetUsedItems<T>() where T : Component
  {
    return this.DoGetUsedItems<T>();
  }

  /// <summary>
  /// Gets the specified instance.
  /// </summary>
  /// <returns>The get.</returns>
  /// <typeparam name="T">The 1st type parameter.</typeparam>
  public virtual T Get<T>() where T : Component
  {
    return this.DoGet<T>();
  }

  /// <summary>
  /// Returns the specified instance.
  /// </summary>
  /// <param name="item">Item.</param>
  /// <typeparam name="T">The 1st type parameter.</typeparam>
  public virtual void Return<T>(T item) where T : Component
  {
    // The whole GameObject goes back, since the base class tracks items by GameObject, not by
    // component.
    this.DoReturn(item.gameObject);
  }
  #endregion
}
