/*
 * Defines an immutable group of eight 2D float matrices with value equality, plus two shared
 * instances built once when the type is first used. PrimaryBank gets the directional masks in the
 * order north, north-west, west, south-west, south, south-east, east, north-east. SecondaryBank
 * gets the alternate masks in their numbered order. The getters and ToArray expose the matrices in
 * constructor order, and equality and hashing compare the same eight slots in that order.
 */
using System;
using System.Diagnostics;

internal readonly struct FilterBank : IEquatable<FilterBank>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FilterBank PrimaryBank;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FilterBank SecondaryBank;

    /// <summary>
    /// Slot order matters. Equals compares slot by slot, so two banks holding the same matrices in
    /// a different order are unequal.
    /// </summary>
    private readonly Matrix2<float> first;
    private readonly Matrix2<float> second;
    private readonly Matrix2<float> third;
    private readonly Matrix2<float> fourth;
    private readonly Matrix2<float> fifth;
    private readonly Matrix2<float> sixth;
    private readonly Matrix2<float> seventh;
    private readonly Matrix2<float> eighth;

    public FilterBank(Matrix2<float> first, Matrix2<float> second, Matrix2<float> third, Matrix2<float> fourth,
        Matrix2<float> fifth, Matrix2<float> sixth, Matrix2<float> seventh, Matrix2<float> eighth)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
        this.fifth = fifth;
        this.sixth = sixth;
        this.seventh = seventh;
        this.eighth = eighth;
    }

    static FilterBank()
    {
        // The primary order goes counter-clockwise from north, with each compass direction
        // appearing exactly once.
        PrimaryBank = new FilterBank(DirectionalMasks.GetNorthMask(), DirectionalMasks.GetNorthWestMask(), DirectionalMasks.GetWestMask(), DirectionalMasks.GetSouthWestMask(),
            DirectionalMasks.GetSouthMask(), DirectionalMasks.GetSouthEastMask(), DirectionalMasks.GetEastMask(), DirectionalMasks.GetNorthEastMask());
        SecondaryBank = new FilterBank(AlternateMasks.GetFirst(), AlternateMasks.GetSecond(), AlternateMasks.GetThird(), AlternateMasks.GetFourth(),
            AlternateMasks.GetFifth(), AlternateMasks.GetSixth(), AlternateMasks.GetSeventh(), AlternateMasks.GetEighth());
    }

    public Matrix2<float> GetFirstMatrix()
    {
        return first;
    }

    public Matrix2<float> GetSecondMatrix()
    {
        return second;
    }

    public Matrix2<float> GetThirdMatrix()
    {
        return third;
    }

    public Matrix2<float> GetFourthMatrix()
    {
        return fourth;
    }

    public Matrix2<float> GetFifthMatrix()
    {
        return fifth;
    }

    public Matrix2<float> GetSixthMatrix()
    {
        return sixth;
    }

    public Matrix2<float> GetSeventhMatrix()
    {
        return seventh;
    }

    public Matrix2<float> GetEighthMatrix()
    {
        return eighth;
    }

    public static bool operator ==(FilterBank left, FilterBank right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(FilterBank left, FilterBank right)
    {
        return !(left == right);
    }

    public override bool Equals(object obj)
    {
        // A boxed comparison matches only another FilterBank; null or any other type gives false.
        return obj is FilterBank other && Equals(other);
    }

    public bool Equals(FilterBank other)
    {
        // Stops at the first slot that differs. Matrix2's own Equals decides what counts as equal.
        return GetFirstMatrix().Equals(other.GetFirstMatrix())
            && GetSecondMatrix().Equals(other.GetSecondMatrix())
            && GetThirdMatrix().Equals(other.GetThirdMatrix())
            && GetFourthMatrix().Equals(other.GetFourthMatrix())
            && GetFifthMatrix().Equals(other.GetFifthMatrix())
            && GetSixthMatrix().Equals(other.GetSixthMatrix())
            && GetSeventhMatrix().Equals(other.GetSeventhMatrix())
            && GetEighthMatrix().Equals(other.GetEighthMatrix());
    }

    public override int GetHashCode()
    {
        // Hashes the same eight slots that Equals compares, so equal banks get equal hash codes.
        return HashCode.Combine(GetFirstMatrix(), GetSecondMatrix(), GetThirdMatrix(), GetFourthMatrix(),
            GetFifthMatrix(), GetSixthMatrix(), GetSeventhMatrix(), GetEighthMatrix());
    }

    /// <summary>
    /// Builds a new array on every call, so replacing an element of the returned array does not
    /// change this bank.
    /// </summary>
    internal Matrix2<float>[] ToArray()
    {
        return new Matrix2<float>[] { GetFirstMatrix(), GetSecondMatrix(), GetThirdMatrix(), GetFourthMatrix(),
            GetFifthMatrix(), GetSixthMatrix(), GetSeventhMatrix(), GetEighthMatrix() };
    }
}
