/*
 * A list of freezable elements whose freeze and clone steps also run FreezeValue or CloneValue on
 * each element and store any replacement instance back in its slot. Equality goes through
 * ContentEquals, with ListsEqual handing the comparison to Comparisons.AreCollectionsEqual and
 * AddListHash adding one hash per element. Empty is a single frozen instance for each closed
 * element type.
 */
using System.Collections.Generic;

internal sealed class FreezableList2<T0> : FreezableList<T0>, System.IEquatable<FreezableList2<T0>> where T0 : class, FormatDataOwner, System.IEquatable<T0>
{
    #region Constructors

    public FreezableList2()
    {
    }

    #endregion

    #region Fields

    /// <summary>
    /// Built by CreateEmpty when the type is initialized, and frozen with a null source.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly FreezableList2<T0> Empty = CreateEmpty();

    #endregion

    #region Methods

    private static FreezableList2<T0> CreateEmpty()
    {
        var result = new FreezableList2<T0>();
        result.Freeze(null);
        return result;
    }

    #endregion

    #region Explicit interface implementations

    protected override void FreezeMutableFields(object source)
    {
        for (var i = 0; i < this.Count; i++)
        {
            var p = this[i];
            var q = p;
            FreezableObject.FreezeValue(ref q, source);
            // For a class-constrained type parameter, != compares references, so the slot is
            // rewritten only when FreezeValue returned a different instance.
            if (q != p)
            {
                this[i] = q;
            }
        }

        base.FreezeMutableFields(source);
    }

    protected override void CloneMutableFields()
    {
        base.CloneMutableFields();
        for (var i = 0; i < this.Count; i++)
        {
            var p = this[i];
            var q = p;
            FreezableObject.CloneValue(ref q);
            if (q != p)
            {
                this[i] = q;
            }
        }
    }

    public bool Equals(FreezableList2<T0> other)
    {
        return this.ContentEquals(other);
    }

    protected override bool ListsEqual(
        IList<T0> first,
        IList<T0> second)
    {
        return Comparisons.AreCollectionsEqual<T0>(first, second);
    }

    protected override void
        AddListHash(
            ref System.HashCode hashCode,
            IList<T0> value)
    {
        for (var i = 0; i < value.Count; i++)
        {
            // Element hashes are added in index order, so the same elements in another order give
            // a different result, and an empty list adds nothing.
            hashCode.Add(EqualityExtensions.GetSafeHashCode<T0>(value[i]));
        }
    }

    #endregion
}
