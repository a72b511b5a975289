/*
 * Implements IGeometryStore by forwarding to shared helpers: the root comes from ClipShape.atlk,
 * drawing goes through EntryApplier.aahm, and a node is read or written through the cache's
 * GetExt() object.
 */
using System.Runtime.CompilerServices;

internal sealed class PropertyAccessorAdapter : IGeometryStore
{
	[SpecialName]
	public ValueDescriptor GetRoot()
	{
		return ClipShape.atlk;
	}

	public void Draw(IColorProperty property, ClipShape shape)
	{
		EntryApplier.aahm(property, shape.atnk(), true);
	}

	public Value2 GetNode(GraphicsStateCache cache)
	{
		return cache.GetExt().amtj();
	}

	public void SetNode(GraphicsStateCache cache, Value2 value)
	{
		cache.GetExt().amtk(value);
	}

	/// <summary>
	/// Uses the object Equals override of Value2.
	/// </summary>
	public bool AreEqual(Value2 first, Value2 second)
	{
		return first.Equals((object)second);
	}

	public int GetDepth(Value2 value)
	{
		// The depth reported is the value's hash code.
		return value.GetHashCode();
	}
}
