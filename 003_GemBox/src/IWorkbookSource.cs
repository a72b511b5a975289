/*
 * Disposable source with GetWorkbook, GetShapes and GetQuantTables accessors.
 */
using System;

internal interface IWorkbookSource : IDisposable
{
    dtt GetWorkbook();

    IPivotCacheSource[] GetShapes();

    QuantTable[] GetQuantTables();
}
