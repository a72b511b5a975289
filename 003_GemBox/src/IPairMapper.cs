/*
 * Combines two typed slots into a dse pair and lists all pairs.
 */
using System.Collections.Generic;

internal interface IPairMapper<T0, T1> : IPathDrawer
{
    #region Methods

    dse<T0, T1> CombinePair(Slot<T0> p0, Slot<T1> p1);
    List<dse<T0, T1>> GetAllPairs();

    #endregion
}
