using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

/// <summary>
/// Enumerating yields each segment; Transform returns a path, so callers should use the returned
/// object.
/// </summary>
internal interface IPathSegments : System.Collections.Generic.IEnumerable<Brush3>
{
    /// <summary>Gets the bounding box that contains all of the points in the path data.</summary>
    FloatRect GetBounds();

    /// <summary>Updates the points of the path data with an affine transformation matrix.</summary>
    IPathSegments Transform(Matrix3x2 matrix);
}
