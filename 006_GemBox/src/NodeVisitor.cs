using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

/// <summary>
/// Called once for each item visited.
/// </summary>
internal delegate void NodeVisitor(IVisitorItem obj);
