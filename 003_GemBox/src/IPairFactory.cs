/*
 * Creates pair providers from two typed slots and lists all pairs.
 */
using System.Collections.Generic;

internal interface IPairFactory<T0, T1> : IPathDrawer
{
    #region Methods

    IPairProvider<T0, T1> CreatePair(Slot<T0> p0, Slot<T1> p1);
    List<IPairProvider<T0, T1>> GetAllPairs();

    #endregion
}
