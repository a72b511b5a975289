#pragma warning disable CS8981
#pragma warning disable

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;

internal struct IndexedValue2<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int index;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 value;

    public IndexedValue2(int index, T0 value)
    {
        this.index = index;
        this.value = value;
    }

    public readonly int GetIndex()
    {
        return index;
    }

    public readonly T0 GetValue()
    {
        return value;
    }
}
