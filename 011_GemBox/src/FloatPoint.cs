#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.

using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using GemBox.Presentation;

internal readonly struct FloatPoint
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float x;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float y;

    private FloatPoint(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public float GetX() => this.x;
    public float GetY() => this.y;

    public static FloatPoint FromStream(Stream stream)
    {
        // X is read before Y, so the stream must hold the two singles in that order.
        return new FloatPoint(
            StreamExtensions.ReadSingle(stream),
            StreamExtensions.ReadSingle(stream));
    }

    public override string ToString() => $"{nameof(GetX)}: {this.GetX()}, {nameof(GetY)}: {this.GetY()}";
    public static implicit operator Vector2(FloatPoint point) => new Vector2(point.GetX(), point.GetY());
}
