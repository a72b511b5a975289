#pragma warning disable CS0436

using System;
using System.Collections.Generic;
using System.Net;

internal struct SortKey
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int primary;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int secondary;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int tertiary;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int quaternary;

    private SortKey(SortKey other) : this()
    {
        SetPrimary(other.GetPrimary());
        SetSecondary(other.GetSecondary());
        SetTertiary(other.GetTertiary());
        SetQuaternary(other.GetQuaternary());
    }

    public readonly int GetPrimary() => primary;

    public void SetPrimary(int value) => primary = value;

    public readonly int GetSecondary() => secondary;

    public void SetSecondary(int value) => secondary = value;

    public readonly int GetTertiary() => tertiary;

    public void SetTertiary(int value) => tertiary = value;

    public readonly int GetQuaternary() => quaternary;

    public void SetQuaternary(int value) => quaternary = value;

    // Orders by descending primary value, then by secondary value.
    public static int Compare(SortKey x, SortKey y)
    {
        // A larger primary value sorts first.
        if (x.GetPrimary() > y.GetPrimary())
            return -1;

        if (x.GetPrimary() < y.GetPrimary())
            return 1;

        // Equal secondary values give 0.
        if (x.GetSecondary() == y.GetSecondary())
            return 0;

        if (x.GetSecondary() > y.GetSecondary())
            return 1;

        return -1;
    }
}
