/*
 * Drawable over a fixed Vector2 array. Its bounding rectangle is computed lazily from the minimum
 * and maximum coordinates and cached in the bounds field. SetEnabled does nothing, and the
 * transform is always the identity.
 */
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct PointSetGeometry : IDrawable {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2[] skiaPoints;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ClipRegion bounds;

    public PointSetGeometry(Vector2[] skiaPoints) {
        this.skiaPoints = skiaPoints;
        // Starts as ClipRegion.zoh, and the bounds getter recomputes while bounds.zov() is true.
        bounds = ClipRegion.zoh;
    }

    public void SetEnabled(bool enabled) {
    }

    /// <summary>
    /// For example, points (1,2) and (4,6) give a region at (1,2) with size 3 × 4. An empty array
    /// makes Min throw. Because this is a struct, the cached result stays only in the instance the
    /// call was made on.
    /// </summary>
    public ClipRegion __n50eedc9c05c86273183d5958() {
        if (bounds.zov()) {
            double minX = (from point in skiaPoints
                select point.X).Min();
            double minY = (from point in skiaPoints
                select point.Y).Min();
            bounds = new ClipRegion(minX, minY, (from point in skiaPoints
                select point.X).Max() - minX, (from point in skiaPoints
                select point.Y).Max() - minY);
        }
        return bounds;
    }

    public Matrix3x2 GetTransform() {
        return Matrix3x2.Identity;
    }

}
