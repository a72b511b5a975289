/*
 * Abstract base that forces subclasses to define typed equality.
 */
using System;

internal abstract class EquatableBase : IEquatable<EquatableBase>
{
    public abstract bool Equals(EquatableBase? other);
}
