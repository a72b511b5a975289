/*
 * Matrix-type curve set that holds a float grid plus one value per grid column. Two instances are
 * equal only with base equality, the same type, equal grids and element-wise equal column values.
 */
using System;
using System.Diagnostics;

internal sealed class LabeledMatrix : CurveSetBase, IEquatable<LabeledMatrix> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float[] columnValues;

    public LabeledMatrix(float[,] grid, float[] values)
        : base(IccTagType2.Matrix, (grid?.GetLength(0) ?? 1), (grid?.GetLength(1) ?? 1)) {
        Guard2.RequireNotNull(grid, ResourceStrings.ResolveString(1898408322));
        Guard2.RequireNotNull(values, ResourceStrings.ResolveString(1898408370));
        // The value count must match the grid's second dimension, so a 3×4 grid needs 4 values.
        Guard2.RequireTrue(grid.GetLength(1) == values.Length, ResourceStrings.ResolveString(1898408354), ResourceStrings.ResolveString(1898408388));

        matrix = (Matrix2<float>)grid;
        columnValues = values;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Matrix2<float> Grid => matrix;

    /// <summary>
    /// Returns the stored array itself, which is also the caller's constructor argument, so any
    /// change to it alters this matrix and its equality.
    /// </summary>
    public float[] GetColumnValues() {
        return columnValues;
    }

    public override bool Equals(CurveSetBase other) {
        if (!base.Equals(other)) return false;
        if (!(other is LabeledMatrix casted)) return false;

        // SequenceEqual compares floats exactly, element by element.
        return GridEquals(casted) && GetColumnValues().AsSpan().SequenceEqual(casted.GetColumnValues());
    }

    public bool Equals(LabeledMatrix other) => Equals((CurveSetBase)other);

    private bool GridEquals(LabeledMatrix other) {
        return Grid.Equals(other.Grid);
    }
}
