using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <inheritdoc />
/// <summary>
/// Base PooleableBaseBehaviour.
/// </summary>
public abstract class PooleableBaseBehaviour : MonoBehaviour
{
  /// <summary>
  /// Item Handler.
  /// </summary>
  public delegate void ItemHandler(PooleableBaseBehaviour sender, GameObject go);
  /// <summary>
  /// Initialize Handler.
  /// </summary>
  public delegate void InitHandler(PooleableBaseBehaviour sender);

  /// <summary>
  /// Gets or sets the pool.
  /// </summary>
  protected IPool<GameObject> Pool { get; set; }
  /// <summary>
  /// Gets or sets the size of the initial.
  /// </summary>
  public int InitialSize { get => initialSize; set => initialSize = value; }
  /// <summary>
  /// Gets or sets the container.
  /// </summary>
  public Transform Container { get => this.container; set => this.container = value; }
  /// <summary>
  /// Gets the used item count.
  /// </summary>
  public int UsedItemCount => this.usedItems.Count;
  /// <summary>
  /// Gets a value indicating whether this <see cref="T:PooleableBaseBehaviour"/> is initialized.
  /// </summary>
  public bool Initialized => this.initialized;

  /// <summary>
  /// The initial size.
  /// </summary>
  [SerializeField]
  protected int initialSize;

  /// <summary>
  /// Parent for pooled objects; when left unset in the inspector, Awake uses this object's own
  /// transform instead.
  /// </summary>
  [SerializeField]
  private Transform container;

  /// <summary>
  /// The initialized.
  /// </summary>
  private bool initialized;

  /// <summary>
  /// The item retrieved event.
  /// </summary>
  public event ItemHandler OnItemRetrieved;
  /// <summary>
  /// The item returned event.
  /// </summary>
  public event ItemHandler OnItemReturned;
  /// <summary>
  /// The initialized event.
  /// </summary>
  public event InitHandler OnInitialized;

  /// <summary>
  /// The used items.
  /// </summary>
  private readonly List<GameObject> usedItems = new List<GameObject>();

  #region Methods

  /// <summary>
  /// Awake this instance.
  /// </summary>
  protected virtual void Awake()
  {
    // Falling back to this object's transform means InitializePool always gets a non-null parent
    // for pooled objects.
    if (!this.container)
    {
      this.container = this.transform;
    }

    // The pool must exist before Clear, which hands items back to it. initialized is still false
    // while the pool is built, so any ItemDisable call made during that setup takes the
    // OnInitialized branch.
    this.InitializePool();

    this.Clear();
    this.initialized = true;
    // The event fires once, at the end of Awake; listeners added later never see it and should
    // check Initialized instead.
    this.OnInitialized?.Invoke(this);
  }

  /// <summary>
  /// Initializes the pool.
  /// </summary>
  protected abstract void InitializePool();

  /// <summary>
  /// Handles the retrieved.
  /// </summary>
  /// <param name="go">Go.</param>
  protected virtual void ItemActivate(GameObject go)
  {
    // Items without an IPooleableItem are still reported to OnItemRetrieved listeners.
    var interfaces = go.GetInterface<IPooleableItem>();
    interfaces?.OnRetrieved();
    this.OnItemRetrieved?.Invoke(this, go);
  }

  /// <summary>
  /// Handles the returned.
  /// </summary>
  /// <param name="go">Go.</param>
  protected virtual void ItemDisable(GameObject go)
  {
    var interfaces = go.GetInterface<IPooleableItem>();
    if (interfaces != null)
    {
      // Before Awake finishes, a disabled item is being set up for the first time and gets
      // OnInitialized; afterwards it is a real return and gets OnReturned.
      if (this.initialized)
      {
        interfaces.OnReturned();
      }
      else
      {
        interfaces.OnInitialized();
      }
    }

    this.OnItemReturned?.Invoke(this, go);
  }

  /// <summary>
  /// Gets the list of used items.
  /// </summary>
  /// <returns>The used items.</returns>
  protected List<T> DoGetUsedItems<T>() where T : Component
  {
    // An item lacking a T component yields a null entry. The list keeps the order in which items
    // were taken.
    return this.usedItems.Select(i => i.GetComponent<T>()).ToList();
  }

  /// <summary>
  /// Gets the specified instance.
  /// </summary>
  /// <returns>The get.</returns>
  /// <typeparam name="T">The 1st type parameter.</typeparam>
  protected T DoGet<T>() where T : Component
  {
    // Items are tracked by GameObject, so DoReturn and Clear can hand the same object back to the
    // pool. If the pooled object has no T, item.gameObject throws before the item is tracked.
    var item = this.Pool.Get().GetComponent<T>();
    this.usedItems.Add(item.gameObject);
    return item;
  }

  /// <summary>
  /// Returns the specified instance.
  /// </summary>
  /// <param name="go">Instance.</param>
  protected void DoReturn(GameObject go)
  {
    // If go was not taken through DoGet, Remove returns false and the used list is unchanged.
    this.Pool.Return(go);
    this.usedItems.Remove(go);
  }

  /// <summary>
  /// Clear pool content.
  /// </summary>
  public virtual void Clear()
  {
    // Each item leaves the list before going back to the pool, so a return callback that reads
    // UsedItemCount already sees it gone. An empty list does nothing.
    while (this.usedItems.Count > 0)
    {
      var go = this.usedItems.FirstOrDefault();
      this.usedItems.Remove(go);
      this.Pool.Return(go);
    }
  }
  #endregion
}
