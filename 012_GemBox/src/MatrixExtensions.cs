/*
 * Stores and reads a Matrix3x2 transform under one shared key in the property dictionaries of
 * elements and render contexts. Element lookups fall back to the owner's transform, while render
 * contexts fall back to identity.
 */
using System.Numerics;
using DictionaryOfObjects = System.Collections.Generic.IDictionary<object, object>;

internal static class MatrixExtensions
{
	#region [  Extensions  ]
	/// <summary>
	/// Captures the layout, bounds and transform of an element.
	/// </summary>
	public static Anchor Capture(this Element3 element)
	{
		return new Anchor(ElementLayout.GetLayout(element), ElementBounds.GetBounds(element), GetTransform(element));
	}

	public static Element3 SetTransform(this Element3 iro, Matrix3x2 m)
	{
		// Overwrites any existing transform, and returns the element so calls can be chained.
		iro.GetProperties()
			[StringResources.GetString(1104336237)] = m;

		return iro;
	}

	public static void SetTransform(this RenderContext iro, Matrix3x2 m)
	{
		iro.VisualEffects()
			[StringResources.GetString(1104336237)] = m;
	}

	internal static Matrix3x2? ReadTransform(DictionaryOfObjects expressions)
	{
		object matrixObject;
		// A value under the key that is not a Matrix3x2 counts as absent and yields null.
		if (expressions.TryGetValue(StringResources.GetString(1104336237), out matrixObject) && matrixObject is Matrix3x2)
			return (Matrix3x2)matrixObject;
		else return null;
	}

	public static Matrix3x2 GetTransform(this Element3 iro)
	{
		Matrix3x2? matrix = ReadTransform(iro.GetProperties());
		if (matrix == null)
			return GetTransform(iro.GetOwner());
		return matrix.Value;
	}

	/// <summary>
	/// Extracts the matrix transform of a RenderContext. If there is no such tag, returns Matrix3x2.Identity.
	/// </summary>
	public static Matrix3x2 GetTransform(this RenderContext iro)
	{
		Matrix3x2? matrix = ReadTransform(iro.VisualEffects());
		if (matrix == null)
			return Matrix3x2.Identity;
		return matrix.Value;
	}
	#endregion
}
