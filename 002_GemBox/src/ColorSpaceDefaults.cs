/*
 * Represents a colour value whose components all share one number and whose component count is
 * fixed. Shared instances cover zero, one, three and four components at 0, and one component at 1.
 * Equality and hashing treat the value as that number repeated once per component, so it can be
 * compared with other colour values component by component.
 */
using System;

internal sealed class ColorSpaceDefaults : ColorValue4
{
    private readonly int _count;
    private readonly double _value;

    private ColorSpaceDefaults()
    {
    }

    private ColorSpaceDefaults(int count)
        : this(count, 0d)
    {
    }

    internal ColorSpaceDefaults(int count, double value)
    {
        _count = count;
        _value = value;
    }

    internal static readonly ColorSpaceDefaults Empty = new ColorSpaceDefaults();
    internal static readonly ColorSpaceDefaults OneComponent = new ColorSpaceDefaults(1);
    internal static readonly ColorSpaceDefaults ThreeComponents = new ColorSpaceDefaults(3);
    internal static readonly ColorSpaceDefaults FourComponents = new ColorSpaceDefaults(4);
    internal static readonly ColorSpaceDefaults OneComponentFull = new ColorSpaceDefaults(1, 1d);

    public override int GetCount()
    {
        return _count;
    }

    internal override bool IsPatternColor()
    {
        return true;
    }

    /// <summary>
    /// The index is ignored, so every component reads as the same value; ThreeComponents, for
    /// example, yields 0, 0, 0.
    /// </summary>
    protected override double GetComponent(int index)
    {
        return _value;
    }

    /// <summary>
    /// Against another instance of this class only the shared value is compared, so two instances
    /// with different counts can still be equal. Against any other colour value, each of the first
    /// _count components must match the shared value under Comparers.Comparer2.
    /// </summary>
    protected internal override bool ValuesEqual(ColorValue4 other)
    {
        if (other is ColorSpaceDefaults defaults)
        {
            return _value == defaults._value;
        }

        for (int i = 0; i < _count; i++)
        {
            if (!Comparers.Comparer2.Equals(_value, other[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Adds the value's hash once per component, so Empty adds nothing and ThreeComponents adds the
    /// same hash three times.
    /// </summary>
    public override void AddHashComponents(ref HashCode hash)
    {
        for (int i = 0; i < _count; i++)
        {
            hash.Add(_value.GetHashCode());
        }
    }
}
