/*
 * Holds mutable scalar counters and fixed-size scratch arrays for an encoder, exposed through
 * plain getters and setters with no validation. Reset and ClearBuffers are separate: Reset
 * restores the six scalars (limit to 0x007FFFFFFFFFFFFF, the rest to zero) but leaves arrays,
 * index and position alone, while ClearBuffers zeroes every array without touching the scalars.
 * CopyFrom and Accumulate work on the same six scalars only.
 */
using System;

internal sealed class EncoderState
{
    private long cost, weight, score, bound, limit;
    private readonly short[] primary, secondary, tertiary;
    private int index;
    private readonly byte[] bytes;
    private int position;
    private uint bits;
    private readonly int[,] table;

    public EncoderState()
    {
        primary = new short[16];
        secondary = new short[256];
        tertiary = new short[128];
        bytes = new byte[16];
        table = new int[2, 3];
    }

    public long GetCost() => cost;

    public void SetCost(long value)
    {
        cost = value;
    }

    public long GetWeight() => weight;

    public void SetWeight(long value)
    {
        weight = value;
    }

    public long GetScore() => score;

    public void SetScore(long value)
    {
        score = value;
    }

    public long GetBound() => bound;

    public void SetBound(long value)
    {
        bound = value;
    }

    public long GetLimit() => limit;

    public void SetLimit(long value)
    {
        limit = value;
    }

    public short[] GetPrimary() => primary;

    public short[] GetSecondary() => secondary;

    public short[] GetTertiary() => tertiary;

    public int GetIndex() => index;

    public void SetIndex(int value)
    {
        index = value;
    }

    public byte[] GetBytes() => bytes;

    public int GetPosition() => position;

    public void SetPosition(int value)
    {
        position = value;
    }

    public uint GetBits() => bits;

    public void SetBits(uint value)
    {
        bits = value;
    }

    public int[,] GetTable() => table;

    public void ClearBuffers()
    {
        Array.Clear(GetPrimary(), 0, GetPrimary().Length);
        Array.Clear(GetSecondary(), 0, GetSecondary().Length);
        Array.Clear(GetTertiary(), 0, GetTertiary().Length);
        Array.Clear(GetBytes(), 0, GetBytes().Length);
        Array.Clear(GetTable(), 0, GetTable().Length);
    }

    public void Reset()
    {
        SetCost(0L);
        SetWeight(0L);
        SetBound(0L);
        SetScore(0L);
        SetBits(0);
        SetLimit(0x007FFFFFFFFFFFFFL);
    }

    public void CopyFrom(EncoderState other)
    {
        SetCost(other.GetCost());
        SetWeight(other.GetWeight());
        SetBound(other.GetBound());
        SetScore(other.GetScore());
        SetBits(other.GetBits());
        SetLimit(other.GetLimit());
    }

    public void Accumulate(EncoderState other)
    {
        SetCost(GetCost() + other.GetCost());
        SetWeight(GetWeight() + other.GetWeight());
        SetBound(GetBound() + other.GetBound());
        SetScore(GetScore() + other.GetScore());
        SetBits(GetBits() | other.GetBits());
        SetLimit(GetLimit() + other.GetLimit());
    }

    public void ComputeLimit(int factor)
    {
        SetLimit((GetBound() + GetScore()) * factor + 256 * (GetCost() + GetWeight()));
    }
}
