/*
 * Equatable handle to a cell's style and lock state; its style data comes back by reference, so
 * callers can change it in place.
 */
using System;

internal interface ICellStyleHandle : IEquatable<ICellStyleHandle>
{
    #region Methods

    ref FontPathResolver GetStyleData();
    ElementBase2 GetStyle();
    void SetStyle(ElementBase2 p0);
    Boolean IsLocked();
    void SetLocked(Boolean p0);
    Boolean HasStyle();

    #endregion
}
