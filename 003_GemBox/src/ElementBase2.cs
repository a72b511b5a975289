/*
 * Abstract base for elements that are owned by a FontPathResolver, sit under an optional
 * SlotEnumerable parent and keep their own OwnedList of children. It also serves as its own
 * ICellStyleHandle: the handle always reports a style, never reports locked, hands out a reference
 * to the owner field and refuses to change style or lock state. Equality, hashing and text output
 * all go through PackageHelper, so every Equals overload agrees.
 */
using System;
using System.Collections.Generic;

internal abstract class ElementBase2 : ICellStyleHandle, IEquatable<ICellStyleHandle>, IEquatable<ElementBase2>
{
    #region Constructors

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int Ordinal;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontPathResolver owner;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int foldedOffset;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly OwnedList children;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SlotEnumerable parent;

    protected ElementBase2(FontPathResolver parentDimension, int foldedOffset, IList<StyledElementBase> extras)
    {
        this.owner = parentDimension;
        this.foldedOffset = foldedOffset;

        // The child list is created with this element as its owner, together with the extras
        // passed in.
        children = new OwnedList(this, extras);
    }

    #endregion

    #region Public members

    public OwnedList GetChildCollection()
    {
        return children;
    }

    #endregion

    #region Internal members

    internal SlotEnumerable GetParent()
    {
        return parent;
    }

    private void SetParent(SlotEnumerable value)
    {
        parent = value;
    }

    /// <summary>
    /// This is the only non-private way to set the parent; the constructor never sets it, so
    /// GetParent returns null until this is called.
    /// </summary>
    internal void AssignParent(SlotEnumerable group)
    {
        SetParent(group);
    }

    public FontPathResolver GetOwner()
    {
        return owner;
    }

    internal virtual bool HasErrors()
    {
        return false;
    }

    public virtual vu GetElementKind()
    {
        return vu.rmy;
    }

    internal void ThrowIfLocked()
    {
        // Throws NotSupportedException when the owner's bgmn() is true and otherwise does nothing.
        if (GetOwner().bgmn())
            throw new NotSupportedException(StringTable.GetLabel(-535402667));
    }

    #endregion

    #region IEquatable<ICellStyleHandle> Members

    bool IEquatable<ICellStyleHandle>.Equals(ICellStyleHandle other)
    {
        return PackageHelper.awjr(this, other);
    }

    #endregion

    #region ICellStyleHandle Members

    ref FontPathResolver ICellStyleHandle.GetStyleData()
    {
        // Returns a reference to the owner field itself, so a caller that assigns through it
        // changes this element's owner.
        return ref owner;
    }

    ElementBase2 ICellStyleHandle.GetStyle()
    {
        return this;
    }

    void ICellStyleHandle.SetStyle(ElementBase2 parent)
    {
        // This handle is the style itself, so replacing the style or changing its lock is rejected
        // with InvalidOperationException.
        throw new InvalidOperationException();
    }

    bool ICellStyleHandle.IsLocked()
    {
        return false;
    }

    void ICellStyleHandle.SetLocked(bool value)
    {
        throw new InvalidOperationException();
    }

    bool ICellStyleHandle.HasStyle()
    {
        return true;
    }

    #endregion

    #region Sealed overrides

    public bool Equals(ElementBase2 other)
    {
        return PackageHelper.awjr(this, other);
    }

    /// <exclude />
    public sealed override bool Equals(object obj)
    {
        var strongOther = obj as ElementBase2;

        // Null, and any object that is not an ElementBase2, counts as unequal without consulting
        // PackageHelper.
        if (ReferenceEquals(strongOther, null))
            return false;

        return PackageHelper.awjr(this, strongOther);
    }

    /// <exclude />
    public sealed override int GetHashCode()
    {
        return PackageHelper.awjs(this);
    }

    /// <exclude />
    public sealed override string ToString()
    {
        return PackageHelper.awjt(this);
    }

    #endregion

    #region Abstract members

    /// <exclude />
    public abstract bool IsFormula();
    /// <exclude />
    public abstract DictionaryWrapper Value();
    /// <exclude />
    public abstract double GetScale();
    /// <exclude />
    public abstract void SetScale(double value);
    /// <exclude />
    public abstract double GetOffset();
    /// <exclude />
    public abstract void SetOffset(double value);

    #endregion
}
