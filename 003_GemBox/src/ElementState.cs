using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text;


internal sealed class ElementState
{
    public int X;
    public int Y;

    public ElementState()
    {
    }

    public ElementState(int x, int y)
    {
        X = x;
        Y = y;
    }

    public ElementState(ElementState other)
    {
        X = other.X;
        Y = other.Y;
    }

    public override string ToString()
    {
        return StringTable.GetLabel(-535621360) + X.ToString() + StringTable.GetLabel(-535625524) + Y.ToString() + StringTable.GetLabel(-535621368);
    }
}
