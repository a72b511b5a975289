/*
 * Immutable integer width and height pair built only through the Create factories, which round
 * float and double inputs with Math.Round using its default to-even rule, so 2.5 becomes 2 and 3.5
 * becomes 4. Read and Write use two consecutive 32-bit integers, width first, so a written size
 * reads back unchanged. Conversion from DoubleSize rounds the same way, while conversion back is
 * exact.
 */
using System;
using System.IO;

/// <summary>
/// Represents a two-dimensional size with 32-bit integer Width and Height values.
/// </summary>
internal readonly struct IntSize2D
{
    private readonly int width;
    private readonly int height;

    private IntSize2D(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    public int GetWidth() => width;
    public int GetHeight() => height;

    public override string ToString()
    {
        return $"{{Width={GetWidth()}, Height={GetHeight()}}}";
    }

    public static IntSize2D Create(int width, int height) => new(width, height);
    public static IntSize2D Create(float width, float height) =>
        new((int)System.Math.Round(width), (int)System.Math.Round(height));
    public static IntSize2D Create(double width, double height) =>
        new((int)System.Math.Round(width), (int)System.Math.Round(height));

    /// <summary>
    /// C# evaluates arguments left to right, so the first integer read becomes the width, matching
    /// Write.
    /// </summary>
    public static IntSize2D Read(Stream stream) => new(StreamExtensions5.ReadInt32(stream), StreamExtensions5.ReadInt32(stream));
    public void Write(Stream stream)
    {
        StreamExtensions5.WriteInt32(stream, GetWidth());
        StreamExtensions5.WriteInt32(stream, GetHeight());
    }

    public static implicit operator IntSize2D(DoubleSize size) => new((int)System.Math.Round(size.GetWidth()), (int)System.Math.Round(size.GetHeight()));
    public static implicit operator DoubleSize(IntSize2D size) => new(size.GetWidth(), size.GetHeight());
}
