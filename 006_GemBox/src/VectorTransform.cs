using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

/// <summary>
/// Reads from source and writes the transformed values into destination; callers provide both
/// spans.
/// </summary>
internal delegate void VectorTransform(ReadOnlySpan<double> source, Span<double> destination);
