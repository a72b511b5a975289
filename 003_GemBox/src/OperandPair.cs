/*
 * An immutable Brush made of two colors and a float weight, all fixed at construction.
 */
using System.Diagnostics;

internal sealed class OperandPair : Brush
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float weight;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ColorValue3 first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ColorValue3 second;

    /// <summary>
    /// Initializes a new instance of the <see cref="OperandPair" /> class.
    /// </summary>
    /// <param name="first">The first color.</param>
    /// <param name="second">The second color.</param>
    /// <param name="weight">The weight.</param>
    public OperandPair(ColorValue3 first, ColorValue3 second, float weight)
    {
        this.first = first;
        this.weight = weight;
        this.second = second;
    }

    public float GetWeight()
    {
        return this.weight;
    }

    public ColorValue3 GetFirst()
    {
        return this.first;
    }

    public ColorValue3 GetSecond()
    {
        return this.second;
    }

    /// <summary>
    /// Equal only to another OperandPair with equal first and second colors and exactly the same
    /// weight. The float comparison uses ==, so a NaN weight never compares equal.
    /// </summary>
    public override bool Equals(Brush brush)
    {
        OperandPair other = brush as OperandPair;
        if (other != null)
        {
            return this.GetFirst().Equals(other.GetFirst()) && this.GetSecond().Equals(other.GetSecond())
                && this.GetWeight() == other.GetWeight();
        }

        return false;
    }
}
