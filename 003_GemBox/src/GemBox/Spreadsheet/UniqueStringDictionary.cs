namespace GemBox.Spreadsheet;

using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using GemBox.Spreadsheet.ConditionalFormatting;


internal sealed class UniqueStringDictionary : Dictionary<string, string>
{
    public UniqueStringDictionary() : base(StringComparer.Ordinal)
    {
    }
    
    /// <summary>
    /// Returns false only when the key already maps to a non-null value. A key that maps to null is
    /// overwritten and counts as added. Keys are compared ordinally.
    /// </summary>
    public bool TryAdd(string unit, string u)
    {
        if (this.TryGetValue(unit, out string existing) && existing != null)
            return false;
        this[unit] = u;
        return true;
    }
}
