using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

internal interface IResourceTable
{
    /// <summary>Gets a base collection of fonts.</summary>
    /// <remarks>Key is a font name.</remarks>
    System.Collections.Generic.IDictionary<string, StyleDefinition2> GetFontEntries();

    /// <summary>Gets a collection of standards fonts files.</summary>
    /// <remarks>
    /// Key is a standard font name, 
    /// value is a font file content.
    /// </remarks>
    System.Collections.Generic.IDictionary<string, byte[]> GetResourceBytes();
}
