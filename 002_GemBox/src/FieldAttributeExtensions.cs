/*
 * Reads attributes of a requested type from a public field declared directly on a type, looked up
 * by name through reflection. One method returns a single match and the other returns every match.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal static class FieldAttributeExtensions
{
    public static TAttribute GetFieldAttribute<TAttribute>(this Type type, string name) where TAttribute : Attribute
    {
        // Inherited fields are not searched. If no field matches, GetField returns null and the
        // Attribute lookup throws ArgumentNullException.
        BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
        FieldInfo field = type.GetField(name, flags);
        return (TAttribute)Attribute.GetCustomAttribute(field, attributeType: typeof(TAttribute));
    }
    public static IEnumerable<TAttribute> GetFieldAttributes<TAttribute>(this Type type, string name) where TAttribute : Attribute
    {
        BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
        FieldInfo field = type.GetField(name, flags);
        return Attribute.GetCustomAttributes(field, attributeType: typeof(TAttribute)).Cast<TAttribute>();
    }
}
