/*
 * Untyped view of a collection: read-only flag, name, an Array and a non-generic enumerator.
 */
using System;
using System.Collections;

internal interface IIndexedCollection
{
    #region Methods

    Boolean IsReadOnlyFlag();
    String GetName();
    Array GetArray();
    IEnumerator GetUntypedEnumerator();

    #endregion
}
