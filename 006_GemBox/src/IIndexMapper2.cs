using System;
using System.Diagnostics;

internal interface IIndexMapper2 : IEquatableStructure {
    bool IsInside(int first, int second);
    int ToIndex(int value);
}
