/*
 * Reflection helpers that build typed delegates over methods and properties found by name, read
 * attributes and public static fields, create instances of closed generic types, and resolve types
 * that may be absent at runtime. GetRequiredType turns a failed type lookup into a
 * PlatformNotSupportedException through EnsureAvailable. GetLoadableTypes still returns the usable
 * types of an assembly when some of them fail to load, and IsTypeAccessible filters those types
 * first. Each helper stands alone, so none needs an order of calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class AssemblyTypes {
#pragma warning disable CA1859 // Use concrete types when possible for improved performance
    /// <summary>
    /// The parameter types come from the Invoke signature of TDelegate. For an instance method the
    /// first delegate parameter is the receiver, so it is skipped. Delegate.CreateDelegate then
    /// binds an open-instance delegate, and the receiver is passed on every call. Only public
    /// methods are matched, and default is returned when none fits.
    /// </summary>
    public static TDelegate CreateMethodDelegate<TDelegate> (this Type type, string name, bool isStatic) {
        var delType = typeof (TDelegate);

        var method = type.GetMethod (name, delType.GetMethod ("Invoke").GetParameters ().Skip (isStatic ? 0 : 1).Select (q => q.ParameterType).ToArray ());

        // The cast goes through object because TDelegate has no Delegate constraint.
        return method != null ? (TDelegate) (object) Delegate.CreateDelegate (delType, method) : default;
    }

    /// <summary>
    /// Binds an open delegate to the public getter of the named property, so the instance is passed
    /// as the first argument.
    /// </summary>
    public static Func<TType, TValue> CreateGetterDelegate<TType, TValue> (string getterName) {
        return (Func<TType, TValue>) (object) Delegate.CreateDelegate (
            typeof (Func<TType, TValue>),
            typeof (TType).GetProperty (getterName).GetGetMethod ());
    }

    /// <summary>
    /// Same as the getter helper, but binds the public setter as an Action of instance and value.
    /// </summary>
    public static Action<TType, TValue> CreateSetterDelegate<TType, TValue> (string setterName) {
        return (Action<TType, TValue>) (object) Delegate.CreateDelegate (
            typeof (Action<TType, TValue>),
            typeof (TType).GetProperty (setterName).GetSetMethod ());
    }
#pragma warning restore CA1859 // Use concrete types when possible for improved performance

    /// <summary>
    /// Keeps the public static fields whose declared type equals the type itself. Fields typed as a
    /// base or derived type are excluded.
    /// </summary>
    public static IEnumerable<FieldInfo> GetStaticFieldsOfOwnType (this Type type) {
        static bool IsStaticTypeField (FieldInfo field, Type type) {
            return field.FieldType == type;
        }

        return type.GetFields (BindingFlags.Static | BindingFlags.Public).Where (q => IsStaticTypeField (q, type));
    }

    /// <summary>
    /// Returns null when the attribute is absent.
    /// </summary>
    public static TAttribute GetAttribute<TAttribute> (this MemberInfo member) where TAttribute : Attribute {
        return (TAttribute) Attribute.GetCustomAttribute (member, typeof (TAttribute));
    }

    public static IEnumerable<TAttribute> GetAttributes<TAttribute> (this MemberInfo member) where TAttribute : Attribute {
        return (IEnumerable<TAttribute>) Attribute.GetCustomAttributes (member, typeof (TAttribute));
    }

    /// <summary>
    /// Only public fields are found. The null target works because the field is static.
    /// </summary>
    public static object GetStaticValue (this Type type, string fieldName) {
        return type.GetField (fieldName).GetValue (default (object));
    }

    /// <summary>
    /// Enum members are public static fields, so looking up a member by name yields its boxed
    /// value.
    /// </summary>
    public static TEnum GetEnumValueByName<TEnum> (string fieldName) {
        return (TEnum) GetStaticValue (typeof (TEnum), fieldName);
    }

    /// <summary>
    /// A null or empty typeParams uses the type as is. Otherwise the open generic type is closed
    /// first. The type needs a public parameterless constructor.
    /// </summary>
    public static TBaseType CreateGenericInstance<TBaseType> (this Type type, Type [] typeParams) {
        if (typeParams?.Length > 0)
            type = type.MakeGenericType (typeParams);

#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable IL2072 // Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.

        return (TBaseType) Activator.CreateInstance (type);

#pragma warning restore IL2072 // Target parameter argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to target method. The return value of the source method does not have matching annotations.
#pragma warning restore CA1062 // Validate arguments of public methods
    }

    public static Type GetRequiredType (string assemblyQualifiedName, string messageContext) {
#pragma warning disable IL2057 // Unrecognized value passed to the parameter of method. It's not possible to guarantee the availability of the target type.
#pragma warning disable IL3050 // Calling members annotated with 'RequiresDynamicCodeAttribute' may break functionality when AOT compiling
        // This overload returns null instead of throwing when the type cannot be resolved.
        var type = Type.GetType (assemblyQualifiedName);
#pragma warning restore IL3050 // Calling members annotated with 'RequiresDynamicCodeAttribute' may break functionality when AOT compiling
#pragma warning restore IL2057 // Unrecognized value passed to the parameter of method. It's not possible to guarantee the availability of the target type.
        EnsureAvailable (assemblyQualifiedName, type, messageContext);

        return type;
    }

    static void EnsureAvailable (string assemblyQualifiedName, MemberInfo member, string messageContext) {
        // The message appends the context in parentheses only when one was given.
        if (member == default)
            throw new PlatformNotSupportedException ($"Feature ({assemblyQualifiedName}) may not be available.{(messageContext != default ? ($" ({messageContext})") : (string.Empty))}");
    }

    public static AssemblyName GetAssemblyName (this Assembly assembly) {
        return new AssemblyName (assembly.FullName);
    }

    static bool IsTypeAccessible (Type type) {
        // A bad assembly can crash during initialization or when the namespace is accessed.
        try {
            string ns = type.Namespace;

            // This returns true whenever Namespace can be read. The check exists to force the
            // read.
            return ns == null || ns.Length >= 0;
        } catch (Exception ex) when (ex is FileNotFoundException || ex is TypeLoadException) {
            return false;
        }
    }

    public static Type [] GetLoadableTypes (this Assembly assembly) {
        try {
            return assembly.GetTypes ();
        } catch (ReflectionTypeLoadException ex) {
            // Types that failed to load appear as null entries in ex.Types.
            return ex.Types.Where (a => a != null && IsTypeAccessible (a)).ToArray ();
        }
    }
}
