/*
 * Reads custom attributes from a public field, static or instance, that the type itself declares,
 * found by name. One helper returns a single attribute of the requested type and the other returns
 * every one, cast to that type.
 */
using System.Reflection;

internal static class AttributeExtensions
{
	/// <summary>
	/// DeclaredOnly skips inherited fields. When no field matches, GetField returns null and the
	/// attribute lookup then throws instead of returning null. When the field carries no such
	/// attribute the result is null, and more than one throws AmbiguousMatchException, so use
	/// GetFieldAttributes for repeated attributes.
	/// </summary>
	public static TAttribute GetFieldAttribute<TAttribute>(this System.Type type, string fieldName) where TAttribute : System.Attribute => (TAttribute)(object)((System.Reflection.MemberInfo)type.GetField(fieldName, System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)).GetCustomAttribute(typeof(TAttribute));

	public static System.Collections.Generic.IEnumerable<TAttribute> GetFieldAttributes<TAttribute>(this System.Type type, string fieldName) where TAttribute : System.Attribute => System.Linq.Enumerable.Cast<TAttribute>(((System.Reflection.MemberInfo)type.GetField(fieldName, System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)).GetCustomAttributes(typeof(TAttribute)));

}
