/*
 * Reads attributes from a public field, instance or static, declared directly on the given type;
 * inherited fields are not searched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GemBox.Document;

internal static class TypeFieldAttributeExtensions
{
	/// <summary>
	/// A missing field makes GetField return null, and GetCustomAttribute then throws
	/// ArgumentNullException. More than one matching attribute also throws.
	/// </summary>
	public static TAttribute GetFieldAttribute<TAttribute>(this Type type, string fieldName) where TAttribute : Attribute =>
		(TAttribute)Attribute.GetCustomAttribute(type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly), typeof(TAttribute));

	public static IEnumerable<TAttribute> GetFieldAttributes<TAttribute>(this Type type, string fieldName) where TAttribute : Attribute =>
		Attribute.GetCustomAttributes(type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly), typeof(TAttribute)).Cast<TAttribute>();
}
