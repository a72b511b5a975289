using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

/// <summary>
/// rows stays null until PixelRows is assigned, and the depth argument is stored as the index.
/// </summary>
sealed class BlockFrame {
    int index;
    readonly int width;
    readonly int height;
    byte[][] rows;

    public BlockFrame(int depth, int width, int height) {
        SetIndex(depth);
        this.width = width;
        this.height = height;
    }

    public int GetIndex() => index;
    public void SetIndex(int value) => index = value;

    public int GetWidth() => width;

    public int GetHeight() => height;

    public byte[][] PixelRows {
        get => rows;
        set => rows = value;
    }
}
