/// <summary>
/// Abstract raster source that forwards its size and slice requests to the wrapped aeo object given
/// to the constructor, which also passes it to the base class. GetSlice takes the segment from that
/// object, then passes it and the second argument to an abstract hook so a subclass can adjust it
/// before it is returned. Create always builds a GlyphRasterizer. GetNames returns the shared
/// static jagged array itself, not a copy, so any change a caller makes is seen by every later
/// caller.
/// </summary>
internal abstract class DelegatingSource : aed, ecf, aep, IRasterSource
{
protected internal aeo inner;
private static readonly string[][] names = new string[][] { new string[] { StringResources.GetString(1104380197), StringResources.GetString(1104387628), StringResources.GetString(1104387691), null }, new string[] { StringResources.GetString(1104380350), StringResources.GetString(1104387309), StringResources.GetString(1104387156), StringResources.GetString(1104387412) }, new string[] { StringResources.GetString(1104379917), StringResources.GetString(1104387396), StringResources.GetString(1104386691), StringResources.GetString(1104340686) } };
[System.Runtime.CompilerServices.SpecialName]
public virtual int Width()
{
return inner.__na64d77542bff1b10376d2b85();
}
[System.Runtime.CompilerServices.SpecialName]
public virtual int Height()
{
return inner.__n015fd7180ecf136ca53ad702();
}
public static string[][] GetNames()
{
return names;
}
public DelegatingSource(aeo a)
: base(a)
{
inner = a;
}
public virtual CurveSegment GetSlice(int a, int b)
{
CurveSegment c = inner.__nae5d96a1f23ad508eb76f20f(a, b);
__n0f4bcec77736dc70b8784ec6(c, b);
return c;
}
public static DelegatingSource Create(aeo a, FontTableSet b)
{
return new GlyphRasterizer(a, b);
}
public abstract int ComputeDistance(int p0, int p1);
public abstract bool IsConnected(int p0, int p1);
protected internal abstract void __n0f4bcec77736dc70b8784ec6(CurveSegment p0, int p1);
public abstract int __n763030d744edaee351eaad7e(int p0);
public abstract aur __n22d6c67e9336a8eabf3b5ded(int p0, aur p1);
public abstract aur InsertAt(int p0, aur p1);
public abstract bool Overlaps(int p0, int p1);
}
