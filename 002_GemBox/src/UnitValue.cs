/*
 * A single-component color value: the count is 1, every index returns the stored number, and One
 * is a shared instance holding 1.
 */
using System;
using System.Diagnostics;

internal sealed class UnitValue : ColorValue4
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly double value;

    internal UnitValue(double
            unit) => value = unit;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly UnitValue One = new UnitValue(1);

    public override int GetCount() => 1;

    protected override double GetComponent(int index) => value;

    /// <summary>
    /// Compares against another UnitValue's value directly, and against any other color value
    /// through its first component.
    /// </summary>
    protected internal override bool ValuesEqual(ColorValue4 other) =>
        Comparers.Comparer2.Equals(value, other is UnitValue unitValue ? unitValue.value : other[0]);

    public override void AddHashComponents(ref HashCode hc) => hc.Add(Comparers.Comparer2.GetHashCode(value));
}
