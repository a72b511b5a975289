/*
 * Formula engine that resolves dkm values at an index, maps and replaces integer indices, and
 * checks whether a position is hidden.
 */
using System;

internal interface IFormulaEngine : ICellReference, ICounterSet
{
    #region Methods

    dkm ResolveAt(Int32 p0, dkm p1);
    Int32 ToIndex(Int32 p0, Int32 p1, Int32 p2);
    Int32 ReplaceAt(Int32 p0, Int32 p1, Int32 p2);
    Boolean IsHidden(Int32 p0, Int32 p1);

    #endregion
}
