using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Windows.Media;
using System.Xml;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Method)]
internal sealed class MethodMarkerAttribute : Attribute
{
    public MethodMarkerAttribute()
    {
    }
}
