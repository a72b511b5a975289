/*
 * Reflection helpers that find a field declared directly on a type, public and either instance or
 * static, and read attributes of a requested type from it. One returns a single match, the other
 * every match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal static class FieldAttributeExtensions
{
    public static TAttribute GetFieldAttribute<TAttribute>(this Type type, String fieldname) where TAttribute : Attribute
    {
        // DeclaredOnly means a field inherited from a base type is not found by this lookup.
        var field = type.GetField(fieldname, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
        // The "as" cast yields null when the field carries no attribute of the requested type.
        return System.Attribute.GetCustomAttribute(field, typeof(TAttribute)) as TAttribute;
    }

    public static IEnumerable<TAttribute> GetFieldAttributes<TAttribute>(this Type type, String fieldname) where TAttribute : Attribute
    {
        var field = type.GetField(fieldname, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
        var attributes = System.Attribute.GetCustomAttributes(field, typeof(TAttribute));
        return attributes.Cast<TAttribute>();
    }
}
