/*
 * Reflection shortcuts for building delegates to methods and property accessors, reading
 * attributes and static fields, creating instances and loading types. Lookup failures show up in
 * different ways: CreateMethodDelegate returns the default value, LoadType throws
 * PlatformNotSupportedException, and the property and field helpers fail on the null that
 * GetProperty or GetField returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class ReflectionHelpers
{
    public static TDelegate CreateMethodDelegate<TDelegate>(this Type type, string methodName, bool isStatic)
    {
        Type delegateType = typeof(TDelegate);
        // The parameter types come from a method found on the delegate type by a name held in the
        // string table. For an instance method the first delegate parameter is the target object,
        // so it is skipped before matching.
        Type[] parameterTypes = delegateType.GetMethod(StringTable.GetString(-1061032029)).GetParameters()
            .Skip(isStatic ? 0 : 1)
            .Select(parameter => parameter.ParameterType)
            .ToArray();
        MethodInfo method = type.GetMethod(methodName, parameterTypes);
        if (method != null)
        {
            return (TDelegate)(object)Delegate.CreateDelegate(delegateType, method);
        }
        // No public method matched both the name and the parameter types, so the default value is
        // returned instead of throwing.
        return default(TDelegate);
    }

    public static Func<TType, TValue> CreateGetter<TType, TValue>(string propertyName)
    {
        return (Func<TType, TValue>)Delegate.CreateDelegate(typeof(Func<TType, TValue>), typeof(TType).GetProperty(propertyName).GetGetMethod());
    }

    public static Action<TType, TValue> CreateSetter<TType, TValue>(string propertyName)
    {
        return (Action<TType, TValue>)Delegate.CreateDelegate(typeof(Action<TType, TValue>), typeof(TType).GetProperty(propertyName).GetSetMethod());
    }

    public static IEnumerable<FieldInfo> GetStaticPublicFields(this Type type)
    {
        // Keeps only fields whose type is the declaring type itself, such as static instances of
        // that type exposed as fields.
        return type.GetFields(BindingFlags.Static | BindingFlags.Public).Where(field => field.FieldType == type);
    }

    public static TAttribute GetAttribute<TAttribute>(this MemberInfo member) where TAttribute : Attribute
    {
        return (TAttribute)Attribute.GetCustomAttribute(member, typeof(TAttribute));
    }

    public static IEnumerable<TAttribute> GetAttributes<TAttribute>(this MemberInfo member) where TAttribute : Attribute
    {
        return (IEnumerable<TAttribute>)Attribute.GetCustomAttributes(member, typeof(TAttribute));
    }

    public static object GetStaticFieldValue(this Type type, string fieldName)
    {
        return type.GetField(fieldName).GetValue(null);
    }

    public static TEnum GetEnumValue<TEnum>(string name)
    {
        // Enum members are public static fields, so this reads a member by name; an unknown name
        // makes GetField return null, and the call then throws NullReferenceException.
        return (TEnum)GetStaticFieldValue(typeof(TEnum), name);
    }

    public static TBaseType CreateInstance<TBaseType>(this Type type, Type[] typeArguments)
    {
        // Closes a generic type only when arguments are given; Activator then needs a public
        // parameterless constructor.
        if (typeArguments != null && typeArguments.Length != 0)
        {
            type = type.MakeGenericType(typeArguments);
        }
        return (TBaseType)Activator.CreateInstance(type);
    }

    public static Type LoadType(string typeName, string details)
    {
        Type type = Type.GetType(typeName);
        EnsureFound(typeName, type, details);
        return type;
    }

    private static void EnsureFound(string name, MemberInfo member, string details)
    {
        if (member == null)
        {
            // The details text is appended after a separator from the string table only when it is
            // not null.
            throw new PlatformNotSupportedException(string.Format(null, StringTable.GetString(-1061032016), name, details != null ? StringTable.GetString(-1060707010) + details : string.Empty));
        }
    }

    public static AssemblyName GetAssemblyName(this Assembly assembly)
    {
        return new AssemblyName(assembly.FullName);
    }

    public static Type[] GetLoadableTypes(this Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            // ex.Types holds null for each type that failed to load, so nulls are removed, along
            // with types whose namespace cannot be read.
            return ex.Types.Where(type => type != null && CanLoad(type)).ToArray();
        }
    }

    private static bool CanLoad(Type type)
    {
        try
        {
            string ns = type.Namespace;
            // The Length test is true for any string, so the result is true unless reading
            // Namespace throws one of the two caught exceptions; any other exception propagates.
            return ns == null || ns.Length >= 0;
        }
        catch (Exception ex) when (ex is FileNotFoundException || ex is TypeLoadException)
        {
            return false;
        }
    }
}
