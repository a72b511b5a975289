/*
 * Enumerates objects while also exposing the current value and a root matrix view.
 */
using System.Collections;
using System.Collections.Generic;

internal interface CellValueSource : IEnumerable<object>, IEnumerable
{
    object GetCurrentValue();
    IMatrixView GetRoot();
}
