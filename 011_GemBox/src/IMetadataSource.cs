/*
 * Supplies an IDataSource on request through its single method.
 */
using SkiaSharp;

internal interface IMetadataSource
{
    IDataSource GetSource();
}
