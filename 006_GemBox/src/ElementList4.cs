/*
 * A list of ElementLink values usable as an IEntityCollection, where removing items down to one
 * hands back that single item in place of the list.
 */
using System.Collections.Generic;

internal sealed class ElementList4
    : List<ElementLink>, IEntityCollection
{
    #region Public methods

    [System.Runtime.CompilerServices.SpecialName]
    public ElementLink Current()
    {
        // Throws ArgumentOutOfRangeException on an empty list.
        return this[0];
    }

    #endregion

    #region Explicit interface implemetations

    System.Collections.Generic.IEnumerable<ElementLink> IEntityCollection.
        GetAll()
    {
        return this;
    }

    IEntityCollection IEntityCollection.Add5( ElementLink value)
    {
        Add(value);
        return this;
    }

    IEntityCollection IEntityCollection.Remove3( ElementLink value)
    {
        Remove(value);
        // Callers must keep the returned collection: with one item left, the result is that
        // ElementLink rather than this list.
        return Count == 1 ? Current() : (IEntityCollection)this;
    }

    #endregion
}
