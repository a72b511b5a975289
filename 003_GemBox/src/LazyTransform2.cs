/*
 * Wraps a path geometry and caches a clip region derived from it, computed on first request and
 * reset whenever the identity flag flips. Being a struct, each copy keeps its own flag and cache.
 */
using System.Numerics;
using System.Diagnostics;
using System.Runtime.CompilerServices;
internal struct LazyTransform2: IDrawable
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private readonly PathGeometry geometry;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private bool isIdentity=true;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private ClipRegion region=ClipRegion.zoh;
public LazyTransform2(PathGeometry geometry)
{
this.geometry=geometry;
}
internal ClipRegion GetCachedTransform()
{
if(!isIdentity)
return region;
return ClipRegion.zoh;
}
public void SetEnabled(bool enabled)
{
// The target flag is true unless enabling is requested and the geometry's matrix is not identity;
// the cache is cleared only when that flag actually changes.
if(isIdentity!=(!enabled||geometry.dcaj().IsIdentity)) {
isIdentity=!isIdentity;
region=ClipRegion.zoh;
}
}
/// <summary>
/// The region is rebuilt from the geometry only when zov reports the cached value unusable, as
/// after SetEnabled resets it to zoh.
/// </summary>
[SpecialName]
public ClipRegion __n50eedc9c05c86273183d5958()
{
if(region.zov())
region=geometry.dcaz(isIdentity);
return region;
}
[SpecialName]
public Matrix3x2 GetTransform()
{
if(!isIdentity)
return geometry.dcaj();
return Matrix3x2.Identity;
}
}
