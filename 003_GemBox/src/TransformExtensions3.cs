/*
 * Stores and reads a Matrix3x2 transform in property dictionaries under one key taken from
 * StringTable. A style context checks its own properties first and otherwise falls back to
 * GetTransform on the object returned by __n8e95ba263ee8cafa4be7b566(). A Configuration falls back
 * to the identity matrix.
 */
using System.Collections.Generic;
using System.Numerics;

internal static class TransformExtensions3
{
	public static Chart2 ToSnapshot(this IStyleContext context) => new Chart2(ContextExtensions.GetContext(context), ElementStoreExtensions.Get(context), GetTransform(context));

	/// <summary>
	/// Returns the same context so calls can be chained.
	/// </summary>
	public static IStyleContext SetTransform(this IStyleContext context, Matrix3x2 transform)
	{
		context.GetProperties()[StringTable.GetLabel(-535607542)] = transform;
		return context;
	}

	public static void SetTransform(this Configuration configuration, Matrix3x2 transform) => configuration.arjc()[StringTable.GetLabel(-535607542)] = transform;

	/// <summary>
	/// A value stored under the key that is not a Matrix3x2 counts as absent.
	/// </summary>
	internal static Matrix3x2? GetStoredTransform(IDictionary<object, object> properties) => properties.TryGetValue(StringTable.GetLabel(-535607542), out var value) && value is Matrix3x2 transform
																																	? (Matrix3x2?)transform
																																	: null;

	public static Matrix3x2 GetTransform(this IStyleContext context) => GetStoredTransform(context.GetProperties()) ?? GetTransform(context.__n8e95ba263ee8cafa4be7b566());

	public static Matrix3x2 GetTransform(this Configuration configuration) => GetStoredTransform(configuration.arjc()) ?? Matrix3x2.Identity;
}
