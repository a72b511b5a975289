/*
 * Wraps a gvp<float> in a read-only struct, creates three shared instances once, and defines
 * equality and hashing through akbk(), so ==, != and both Equals overloads agree.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal readonly partial struct FloatValue
{
    // Initializes new instance from the given values.
    public FloatValue(gvp<float> v)
    {
        akbj = v;
    }

    /// <summary>
    /// Runs once before the type is first used, so akbg, akbh and akbi are set before any static
    /// member is read.
    /// </summary>
    static FloatValue()
    {
        akbg = new FloatValue(cxi.aidn());
        akbh = new FloatValue(cxi.aido());
        akbi = new FloatValue(cxi.aidp());
    }

    // Overloads.
    public static bool operator==(FloatValue a, FloatValue b)
    {
        return a.Equals(b);
    }

    public static bool operator!=(FloatValue a, FloatValue b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        // Null or any non-FloatValue object gives false before the cast is reached.
        return obj is FloatValue && Equals((FloatValue)obj);
    }

    public bool Equals(FloatValue other)
    {
        return akbk().Equals(other.akbk());
    }

    public override int GetHashCode()
    {
        // Hashes the same akbk() result that Equals compares, so equal values share a hash code.
        return akbk().GetHashCode();
    }

}
