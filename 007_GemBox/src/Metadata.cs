/*
 * Reflection helpers test a type against the Element hierarchy and wrap a type's or property's
 * custom attributes, inherited ones included, in an ObjectArrayFilter. SoapMethodAttribute marks
 * methods with element types and an element name.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using GemBox.Soap;
internal static class ElementReflection
{
    /// <summary>
    /// Uses the runtime type, so attributes come from the element's most derived class.
    /// </summary>
    public static ObjectArrayFilter GetElementAttributes(Element element)
    {
        return GetTypeAttributes(element.GetType());
    }

    public static ObjectArrayFilter GetTypeAttributes(Type type)
    {
        return new ObjectArrayFilter(type.GetCustomAttributes(true));
    }

    public static ObjectArrayFilter GetPropertyAttributes(PropertyInfo property)
    {
        return new ObjectArrayFilter(property.GetCustomAttributes(true));
    }

    public static bool IsElementType(Type type)
    {
        return typeof(Element).IsAssignableFrom(type);
    }

    public static bool IsComplexElementType(Type type)
    {
        return typeof(ComplexElement).IsAssignableFrom(type);
    }

    public static bool IsRawTextElementType(Type type)
    {
        return typeof(RawTextElement).IsAssignableFrom(type);
    }

    /// <summary>
    /// Only these five closed SimpleElement types count; a SimpleElement with any other type
    /// argument returns false.
    /// </summary>
    public static bool IsSimpleElementType(Type type)
    {
        return typeof(SimpleElement<string>).IsAssignableFrom(type)
            || typeof(SimpleElement<double>).IsAssignableFrom(type)
            || typeof(SimpleElement<int>).IsAssignableFrom(type)
            || typeof(SimpleElement<DateTime>).IsAssignableFrom(type)
            || typeof(SimpleElement<bool>).IsAssignableFrom(type);
    }
}

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Method, Inherited = false)]
internal sealed class SoapMethodAttribute : Attribute
{
    public Type[] ElementTypes;
    public string ElementName;
}
