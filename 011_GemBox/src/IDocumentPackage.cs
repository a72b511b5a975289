/*
 * A disposable container that gives a header, an array of frames and an array of float planes.
 */
using System;

internal interface IDocumentPackage : IDisposable
{
    JpegColorSpace GetHeader();

    IShapeGeometry2[] GetFrames();

    FloatPlane[] GetPlanes();
}
