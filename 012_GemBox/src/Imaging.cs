/*
 * Holds three small pieces of a drawing and text model. A record dispatcher reads a type code and
 * a size from a big-endian reader, then either returns an empty asset or hands the work to a
 * caller-supplied factory. A line shape keeps two endpoints, while its base keeps an arc mode and
 * matrix. Its clipping and transform methods build a new line rather than changing this one, or
 * return this one when nothing changes. A text run records a start index and length into a text
 * source and slices that source's text when printed.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Schema;
using System.Xml.Linq;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;
using System.Runtime.Intrinsics.Arm;
using System.Diagnostics.Contracts;
using System.Drawing.Imaging;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.XPath;
using SkiaSharp;
using Path = System.Windows.Shapes.Path;
using Image = System.Windows.Controls.Image;

internal static class RecordDispatch
{
    public static Asset Dispatch(BigEndianReader reader, long offset, ColorMapperOptions options, Func<ushort, ColorMapperOptions, BigEndianReader, long, Asset> factory)
    {
        var recordType = reader.anfz();
        // The factory gets the end offset, which is offset plus this size. For example, offset 100
        // with size 20 passes 120.
        var size = (long)reader.angi();
        // Record type 7 never reaches the factory, so the size read for it goes unused.
        if (recordType == 7)
        {
            return new EmptyAsset();
        }
        else
        {
            return factory(recordType, options, reader, offset + size);
        }
    }
}
internal sealed class TransformedLine : ShapeBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 start;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 end;
    public TransformedLine(Vector2 start, Vector2 end, ArcMode arcMode, in Matrix3x2 matrix) : base(arcMode, in matrix)
    {
        this.start = start;
        this.end = end;
    
    }
    public Vector2 GetStartPoint()
    {
        return this.start;
    }
    public Vector2 GetEndPoint()
    {
        return this.end;
    }
    [SpecialName]
    public override CurveKind GetKind()
    {
        return CurveKind.LinearVector;
    }
    [SpecialName]
    public override bool IsDegenerate()
    {
        // Exact comparison with no tolerance, so points that differ by any rounding amount count
        // as a real line.
        return (this.GetStartPoint()) == (this.GetEndPoint());
    }
    internal override BrushBase ClipToBounds(in Bounds bounds, out int before, out int after)
    {
        Vector2 startPoint = (this.GetStartPoint());
        Vector2 endPoint = (this.GetEndPoint());
        Vector2 direction = (endPoint) - (startPoint);
        Vector2 normalEnd = (startPoint) + (new Vector2(-direction.Y, direction.X));
        // Builds a frame whose x axis is the line direction and whose y axis is its perpendicular,
        // with the origin at the start. In this frame the start is (0,0) and the end is (1,0), so
        // an x value acts as a parameter along the line.
        Matrix3x2 lineMatrix = new Matrix3x2(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y, normalEnd.X - startPoint.X, normalEnd.Y - startPoint.Y, startPoint.X, startPoint.Y);
        // A zero-length line or a singular object matrix cannot be inverted. In that case nothing
        // is extended: both counts are zero and this instance is returned.
        if (Matrix3x2.Invert((lineMatrix) * (fva), out var inverse))
        {
            Bounds localBounds = bounds;
            GeometryExtensions.TransformInPlace(in inverse, ref localBounds);
            var startParam = localBounds.kfs();
            var endParam = localBounds.kfu();
            {
                Vector2 point;
                // A start parameter of -2.3 gives before = 3, moving the start to parameter -3,
                // which is three whole line lengths back along the direction.
                if (startParam < 0)
                {
                    before = (int)Math.Ceiling(-startParam);
                    point = new Vector2(-before, 0);
                    startPoint = GeometryExtensions.TransformPoint(in lineMatrix, in point);
                }
                else
                {
                    before = 0;
                }
            }
            {
                Vector2 point;
                // An end parameter of 2.5 gives after = ceil(1.5) = 2, moving the end to parameter
                // 3. The extension is always a whole number of line lengths.
                if (endParam > 1)
                {
                    after = (int)Math.Ceiling(endParam - 1);
                    point = new Vector2(after + 1, 0);
                    endPoint = GeometryExtensions.TransformPoint(in lineMatrix, in point);
                }
                else
                {
                    after = 0;
                }
            }
            // The clipped line keeps the arc mode and the original matrix; only the endpoints
            // change.
            return new TransformedLine(startPoint, endPoint, (this.fvb()), in fva);
        }
        before = 0;
        after = 0;
        return this;
    
    }
    /// <summary>
    /// Mixes in both endpoints, then the base state, so lines with the same points but different
    /// matrices hash differently.
    /// </summary>
    internal override void AddToHash(ref HashCode hash)
    {
        hash.Add<int>((this.GetStartPoint()).GetHashCode());
        hash.Add<int>((this.GetEndPoint()).GetHashCode());
        base.AddToHash(ref hash);
    
    }
    public override bool Equals(BrushBase other)
    {
        return this.IsEqualTo(other as TransformedLine);
    }
    public bool IsEqualTo(TransformedLine other)
    {
        // A null argument or any other shape type fails the cast and returns false. Every
        // remaining field must match exactly.
        return other != null && (this.GetStartPoint()) == (other.GetStartPoint()) && (this.GetEndPoint()) == (other.GetEndPoint()) && (this.fvb()) == (other.fvb()) && fva == other.fva;
    }
    public override string __nd8c23593622d73650a0c63a4(string format, IFormatProvider provider)
    {
        return string.Format(provider, StringResources.GetString(1104350587), (this.GetStartPoint()).ToString(format, provider), (this.GetEndPoint()).ToString(format, provider), (this.fvb()), GeometryExtensions.FormatMatrix(in fva, format, provider));
    }
    internal override BrushBase WithMatrix(in Matrix3x2 matrix)
    {
        if ((fva) == (matrix))
        {
            return this;
        }
        else
        {
            return new TransformedLine(this.GetStartPoint(), this.GetEndPoint(), (this.fvb()), in matrix);
        }
    
    }
    internal override BrushBase ConcatTransform(in Matrix3x2 matrix)
    {
        var startPoint = this.GetStartPoint();
        var endPoint = this.GetEndPoint();
        var arcMode = this.fvb();
        // With System.Numerics row vectors, the existing matrix applies first and the new one
        // after it. The endpoints stay as they are.
        var combined = fva * matrix;
        return new TransformedLine(startPoint, endPoint, arcMode, in combined);
    
    }
    private protected override ShapeBase ApplyTransform(in Bounds bounds, in Matrix3x2 transform)
    {
        var startPoint = this.GetStartPoint();
        var endPoint = this.GetEndPoint();
        // Like the other rebuilds, this one keeps the arc mode.
        var arcMode = this.fvb();
        var current = fva;
        Bounds localBounds = bounds;
        // The matrix taken from the bounds sits between the current matrix and the given
        // transform. Only the matrix changes, never the stored points.
        var combined = (current) * (localBounds.kgg()) * transform;
        return new TransformedLine(startPoint, endPoint, arcMode, in combined);
    
    }
}
internal readonly struct TextRun2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int startIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontFace2 format;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextRunStyle style;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextSource2 source;
    internal TextRun2(int startIndex, int length, FontFace2 format, TextRunStyle style, TextSource2 source)
    {
        this.startIndex = startIndex;
        this.length = length;
        this.format = format;
        this.style = style;
        this.source = source;
    
    }
    public int GetStartIndex()
    {
        return this.startIndex;
    }
    public int GetLength()
    {
        return this.length;
    }
    public FontFace2 GetFormat()
    {
        return this.format;
    }
    public TextRunStyle GetStyle()
    {
        return this.style;
    }
    public TextSource2 GetSource()
    {
        return this.source;
    }
    public override string ToString()
    {
        // Substring throws when the start plus length runs past the source text, so a run must
        // stay inside its source.
        return (this.GetSource()).omf().Substring((this.GetStartIndex()), (this.GetLength()));
    }
}
