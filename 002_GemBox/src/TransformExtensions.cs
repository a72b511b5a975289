/*
 * Stores and reads a Matrix3x2 under one resource-named key in the property dictionaries of
 * graphics builders and image caches. A builder with no stored matrix falls back to its render
 * context's transform, and a cache falls back to the identity matrix.
 */
using System.Collections.Generic;
using System.Numerics;

internal static class TransformExtensions
{
	public static ClipRegion CreateDrawContext(this IGraphicsBuilder bmcContext)
	{
		return new ClipRegion(ContentHelpers.aogy(bmcContext), ContextExtensions.GetContext(bmcContext), bmcContext.GetTransform());
	}

	/// <summary>
	/// Overwrites any earlier value under the key and returns the same builder, so calls can be
	/// chained.
	/// </summary>
	public static IGraphicsBuilder WithTransform(this IGraphicsBuilder bmcContext, Matrix3x2 value)
	{
		string name = ResourceStrings.ResolveString(1898439625);
		bmcContext.GetProperties()[name] = value;
		return bmcContext;
	}

	public static void SetTransform(this ImageCache painter, Matrix3x2 value)
	{
		string name = ResourceStrings.ResolveString(1898439625);
		painter.GetItems()[name] = value;
	}

	/// <summary>
	/// Returns null when the key is missing or holds something other than a Matrix3x2, so each
	/// caller picks its own fallback.
	/// </summary>
	internal static Matrix3x2? TryGetTransform(IDictionary<object, object> properties)
	{
		Matrix3x2 value;
		if (properties.TryGetValue(ResourceStrings.ResolveString(1898439625), out var value2) && value2 is Matrix3x2)
		{
			value = (Matrix3x2)value2;
		}
		else
		{
			return null;
		}
		return value;
	}

	public static Matrix3x2 GetTransform(this IGraphicsBuilder bmcContext)
	{
		return TryGetTransform(bmcContext.GetProperties()) ?? GetTransform(bmcContext.GetRenderContext());
	}

	public static Matrix3x2 GetTransform(this ImageCache painter)
	{
		Matrix3x2? transform = TryGetTransform(painter.GetItems());
		if (transform.HasValue)
		{
			return transform.GetValueOrDefault();
		}
		return Matrix3x2.Identity;
	}
}
