/*
 * A float-backed ContentNode that owns a flat cells array of width × height values. The sized
 * constructor and the copy constructor both produce a tightly packed layout: offset zero, and a
 * row stride equal to the width.
 */
using System;

internal sealed class FloatMatrix : ContentNode
{
    private float[] cells;

    public FloatMatrix()
    {
    }

    public FloatMatrix(int a, int b, int width, int height)
    {
        bxqn = a;
        bxqo = b;
        bxqp = width;
        bxqq = height;
        bxqr = 0;
        bxqs = width;
        cells = new float[width * height];
    }

    /// <summary>
    /// Copies row by row using the source's offset and stride; with a source offset of 2 and stride
    /// 5, source row 1 starts at cell 7 and lands at index 1 × width in the new array.
    /// </summary>
    public FloatMatrix(FloatMatrix source)
    {
        bxqn = source.bxqn;
        bxqo = source.bxqo;
        bxqp = source.bxqp;
        bxqq = source.bxqq;
        bxqr = 0;
        bxqs = bxqp;
        cells = new float[bxqp * bxqq];
        for (int row = 0; row < bxqq; row++)
        {
            Array.Copy(source.cells, source.bxqr + row * source.bxqs, cells, row * bxqs, bxqp);
        }
    }

    public override int GetElementSize()
    {
        // Each cell is one 4-byte float.
        return 4;
    }

    public override object GetValues()
    {
        // The live array is returned, not a copy, so writes through it change this matrix.
        return cells;
    }

    public override void SetValues(object value)
    {
        cells = (float[])value;
    }

    public float[] GetCells()
    {
        return cells;
    }

    public void SetCells(float[] value)
    {
        cells = value;
    }

    public override string ToString()
    {
        string text = base.ToString();
        if (cells != null)
            text = text + StringTable.bvwc(-1060659987) + cells.Length.ToString() + StringTable.bvwc(-1060702606);
        return text;
    }
}
