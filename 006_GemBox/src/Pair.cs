using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GemBox.Document;

/// <summary>
/// An immutable pair with value equality on both members, usable as a dictionary key.
/// </summary>
internal sealed class Pair<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerHidden]
    public Pair(T0 first, T1 second)
    {
        this.first = first;
        this.second = second;
    }

    public T0 GetFirst()
    {
        return first;
    }

    public T1 GetSecond()
    {
        return second;
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        // The non-short-circuit | evaluates both sides, and the cast only runs after the type
        // check passes.
        if ((this == obj) | (((obj as Pair<T0, T1>) != null) && EqualityComparer<T0>.Default.Equals(first, ((Pair<T0, T1>)obj).first) && EqualityComparer<T1>.Default.Equals(second, ((Pair<T0, T1>)obj).second)))
        {
            return true;
        }

        return false;
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // The hash mixes the first member's hash, a fixed seed and a multiplier, so swapping the
        // two members usually gives a different hash.
        return ((-420361679 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295) + EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        return string.Format(null, ResourceStrings.GetString(-1865221350), first?.ToString(), second?.ToString());
    }
}
