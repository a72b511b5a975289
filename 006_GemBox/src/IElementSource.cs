using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

internal interface IElementSource
{
    IObjectMap GetObjectMap();
}
