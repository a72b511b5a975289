using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

internal interface IIndexedSource
{
    /// <summary>Gets the number of elements.</summary>
    /// <returns>The number of elements, as an integer value.</returns>
    int Count();

    /// <summary>Returns element at specified index.</summary>
    /// <param name="index">Element at index.</param>
    GlyphData GetItemAt(int index);
}
