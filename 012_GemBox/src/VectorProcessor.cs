using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Threading;

/// <summary>
/// Span&lt;Vector4&gt; is a ref struct. A handler may change the values in place, but it cannot
/// store the span in a field or capture it in a lambda beyond the call.
/// </summary>
internal delegate void VectorProcessor(Span<Vector4> values);
