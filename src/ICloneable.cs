using System;

/// <summary>
/// Typed clone, next to the untyped System.ICloneable one.
/// </summary>
public interface ICloneable<T> : ICloneable
{
    new T Clone();
}
