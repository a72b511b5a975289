/*
 * A struct that turns an XmlPeekReader into a sequence of Handle values: each GetEnumerator call
 * builds a new ItemEnumerator over the stored reader. A foreach over the struct binds to the
 * public method directly, while the two interface versions cast that same enumerator to the
 * interface types.
 */
using System.Collections;
using System.Collections.Generic;

internal struct ItemEnumerable : IEnumerable<Handle>
{
    #region Fields

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly XmlPeekReader reader;

    #endregion

    #region Constructors

    internal ItemEnumerable(XmlPeekReader parent)
    {
        reader = parent;
    }

    #endregion

    #region Methods

    public ItemEnumerator GetEnumerator()
    {
        return new ItemEnumerator(reader);
    }

    #region Explicit interface implementations

    System.Collections.Generic.IEnumerator<Handle> System.Collections.Generic.IEnumerable<Handle>.GetEnumerator()
    {
        return (System.Collections.Generic.IEnumerator<Handle>)this.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return (System.Collections.IEnumerator)this.GetEnumerator();
    }

    #endregion

    #endregion
}
