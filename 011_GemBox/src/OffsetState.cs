#nullable disable

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

internal sealed class OffsetState
{
    private long offset;
    private bool flag;

    public OffsetState(long a, bool b)
    {
        this.offset = a;
        this.flag = b;
    }

    public long GetOffset() => this.offset;

    public bool GetFlag() => this.flag;
}
