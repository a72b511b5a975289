/*
 * Declares an abstract provider that resolves string keys to an IImageMixer, whose Default is a
 * composite over one provider. Also declares a geometry store that reads and writes its node value
 * as an int on the graphics state extension, wrapped in CachedNumber.
 */
using System.Runtime.CompilerServices;
internal abstract class SourceProvider
{
	public static readonly SourceProvider Default = new CompositeLookup(new SourceProvider[1] { ffy.baew });

	protected SourceProvider()
	{
	}

	public abstract IImageMixer Resolve(string key);
}
internal sealed class ValueConverter4 : IGeometryStore
{
	public ValueConverter4()
	{
	}

	[SpecialName]
	public ValueDescriptor GetRoot()
	{
		return ClipShape.atlc;
	}

	public void Draw(IColorProperty a, ClipShape b)
	{
		EntryApplier.aahi(a, b.atmu().GetValueOrDefault(), true);
	}

	public Value2 GetNode(GraphicsStateCache a)
	{
		return CachedNumber.ValueOf(a.GetExt().amtb());
	}

	public void SetNode(GraphicsStateCache a, Value2 b)
	{
		a.GetExt().amtc(((CachedNumber)b).GetInt());
	}

	/// <summary>
	/// Casting throws InvalidCastException for any Value2 that is not a CachedNumber; equality
	/// compares only the wrapped ints.
	/// </summary>
	public bool AreEqual(Value2 a, Value2 b)
	{
		return ((CachedNumber)a).GetInt() == ((CachedNumber)b).GetInt();
	}

	public int GetDepth(Value2 a)
	{
		return ((CachedNumber)a).GetInt();
	}
}
