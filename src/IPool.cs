using System.Collections.Generic;

/// <summary>
/// A pool that lends objects and takes them back for reuse.
/// </summary>
public interface IPool<T>
{
    T Get();

    void Return(T objectToPool);

    void Return(List<T> objectsToPool);

    void CopyTo(T[] array);
}
