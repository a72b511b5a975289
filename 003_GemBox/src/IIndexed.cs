/*
 * Contract for objects that accept a numeric index set from outside.
 */
using System.Runtime.CompilerServices;

internal interface IIndexed
{
    void SetIndex(int index);
}
