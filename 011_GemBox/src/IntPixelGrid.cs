/*
 * Holds an int pixel array for a ContentNode, together with the inherited position, size, start
 * offset (bxqr) and row stride (bxqs) fields. GetData and SetData expose that array as the node's
 * data.
 */
using System;

using System.Runtime.CompilerServices;
internal sealed class IntPixelGrid : ContentNode
{
    public int[] pixels;

    public IntPixelGrid(){}
    /// <summary>
    /// New grids are tightly packed, with offset 0 and a stride equal to width.
    /// </summary>
    public IntPixelGrid(int x, int y, int width, int height)
    {
        bxqn = x;
        bxqo = y;
        bxqp = width;
        bxqq = height;
        bxqr = 0;
        bxqs = width;
        pixels = new int[width * height];
    }
    /// <summary>
    /// Copies only the visible rows of source into a tight array; the source may start at an offset
    /// and have a wider stride. With stride 10, offset 3 and width 4, row 1 is read from index 13.
    /// </summary>
    public IntPixelGrid(IntPixelGrid source)
    {
        bxqn = source.bxqn;
        bxqo = source.bxqo;
        bxqp = source.bxqp;
        bxqq = source.bxqq;
        bxqr = 0;
        bxqs = bxqp;
        pixels = new int[bxqp * bxqq];
        for (int row = 0; row < bxqq; row++)
        {
            Array.Copy(source.pixels, source.bxqr + row * source.bxqs,
            pixels, row * bxqs, bxqp);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRank()
    {
        return 3;
    }
    [SpecialName]
    public override object GetData()
    {
        return pixels;
    }
    [SpecialName]
    public override void SetData(object data)
    {
        // The cast throws InvalidCastException when data is not an int[].
        pixels = (int[])data;
    }
    public int[] GetPixels()
    {
        return pixels;
    }
    public void SetPixels(int[] values)
    {
        pixels = values;
    }

    /// <summary>
    /// Appends the array length between two table strings, but only when pixels is set.
    /// </summary>
    public override string ToString()
    {
        string text = base.ToString();
        if (pixels != null)
        {
            text += StringTable.bvwc(-1060659987) +
            pixels.Length.ToString() +
            StringTable.bvwc(-1060702606);
        }
        return text;
    }
}
