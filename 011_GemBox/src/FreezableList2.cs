/*
 * A freezable list whose elements are class-type IValueHolder items that also support freezing and
 * cloning themselves. Freezing and cloning walk the list and put back each element only when the
 * freeze or clone helper returns a different instance. Equality between two lists compares the
 * elements structurally, and the hash code combines per-element hashes in list order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

#nullable restore

/// <summary>
/// Represents a freezable list of <see cref="IValueHolder"/> implementations.
/// </summary>
internal sealed class FreezableList2<T> : FreezableList<T>, IEquatable<FreezableList2<T>>
    where T : class, IValueHolder, IEquatable<T>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public FreezableList2()
    {
    }

    #endregion

    #region Helper Fields

    /// <summary>
    /// One shared instance built by CreateEmpty with its value set to null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly FreezableList2<T> Empty = FreezableList2<T>.CreateEmpty();

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    public bool Equals(FreezableList2<T>? other)
    {
        return this.EqualsCore(other);
    }

    #endregion

    #region Private Static Methods

    private static FreezableList2<T> CreateEmpty()
    {
        var empty = new FreezableList2<T>();
        // SetValue(null) is called before the instance is handed out as the shared Empty list.
        empty.SetValue(null);

        return empty;
    }

    #endregion

    #region Overridden Methods

    protected override void FreezeMutableFields(object textBox)
    {
        for (int i = 0; i < this.Count; i++)
        {
            var element = this[i];

            var newElement = element;
            // DefaultFreeze gets a copy of the element by ref, so a replacement shows up as a
            // different reference.
            FreezableBase.DefaultFreeze(ref newElement, textBox);
            if (!ReferenceEquals(element, newElement))
            {
                // Writes back only when the reference changed, which leaves untouched slots as
                // they are.
                this[i] = newElement!;
            }
        }

        // All elements are frozen before the base class freezes its own fields.
        base.FreezeMutableFields(textBox);
    }

    protected override void CloneMutableFields()
    {
        // Here the base class clones first, and then each element is cloned and replaced if
        // needed.
        base.CloneMutableFields();

        for (int i = 0; i < this.Count; i++)
        {
            var element = this[i];

            var newElement = element;
            FreezableBase.DefaultClone(ref newElement);
            if (!ReferenceEquals(element, newElement))
            {
                this[i] = newElement!;
            }
        }
    }

    protected override bool SequenceEquals(IList<T> x, IList<T> y)
    {
        return ListExtensions.StructuralEquals(x, y);
    }

    protected override void CombineHashCode(ref HashCode builder, IList<T> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // The hash depends on element order, and a null element adds zero.
            builder.Add(HashExtensions.GetReferenceHashOrZero(list[i]));
        }
    }

    #endregion
}
