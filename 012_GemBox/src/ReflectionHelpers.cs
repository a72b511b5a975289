/*
 * Reflection utilities: binding delegates to methods and property accessors, reading static fields
 * and attributes, creating instances, resolving types with a clear error, and listing an
 * assembly's types even when some of them fail to load.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

internal static class ReflectionHelpers
{

	// Methods

	public static TDelegate CreateDelegateForMethod<TDelegate>(this Type type, string methodName, bool @static)
	{
		Type delegateType = typeof(TDelegate);
		// Reads the parameter types of the delegate's method named by the resource string; for
		// instance methods the first delegate parameter is the target object, so it is skipped
		// before matching the method's own parameters.
		Type[] parameterTypes = delegateType.GetMethod(StringResources.GetString(1104240606)).GetParameters().Skip(@static ? 0 : 1).Select(parameter => parameter.ParameterType).ToArray();
		// Only public methods are searched; a signature that matches nothing returns null.
		MethodInfo method = type.GetMethod(methodName, parameterTypes);
		if (method != null)
		{
			// With no target given, an instance method becomes an open delegate whose first
			// argument is the object to call it on.
			return (TDelegate)(object)Delegate.CreateDelegate(delegateType, method);
		}
		// A missing method gives the default (null) instead of an exception.
		return default(TDelegate);
	}

	public static Func<TType, TValue> CreatePropertyGetter<TType, TValue>(string propertyName)
	{
		// A missing property or missing public getter ends in an exception, not a null result.
		return (Func<TType, TValue>)Delegate.CreateDelegate(typeof(Func<TType, TValue>), typeof(TType).GetProperty(propertyName).GetGetMethod());
	}

	public static Action<TType, TValue> CreatePropertySetter<TType, TValue>(string propertyName)
	{
		return (Action<TType, TValue>)Delegate.CreateDelegate(typeof(Action<TType, TValue>), typeof(TType).GetProperty(propertyName).GetSetMethod());
	}

	public static IEnumerable<FieldInfo> GetStaticFieldsOfType(this Type type)
	{
		// Only public static fields typed exactly as the declaring type; a field typed as a
		// subclass is left out.
		return type.GetFields(BindingFlags.Static | BindingFlags.Public).Where(field => field.FieldType == type);
	}

	public static TAttribute GetAttribute<TAttribute>(this MemberInfo member)
	where TAttribute : Attribute
	{
		return (TAttribute)Attribute.GetCustomAttribute(member, typeof(TAttribute));
	}

	public static IEnumerable<TAttribute> GetAttributes<TAttribute>(this MemberInfo member)
	where TAttribute : Attribute
	{
		return (IEnumerable<TAttribute>)Attribute.GetCustomAttributes(member, typeof(TAttribute));
	}

	public static object GetStaticFieldValue(this Type type, string fieldName)
	{
		// A null target reads a static field; a missing or non-public field throws.
		return type.GetField(fieldName).GetValue(null);
	}

	public static TEnum GetEnumValueByName<TEnum>(string memberName)
	{
		// Enum members are public static fields, so a member name reads back as its value.
		return (TEnum)typeof(TEnum).GetStaticFieldValue(memberName);
	}

	public static TBaseType CreateInstanceOf<TBaseType>(this Type type, Type[] genericArguments)
	{
		// Null or empty arguments keep the type as is; otherwise it must be an open generic with
		// matching arity.
		if (genericArguments != null && genericArguments.Length != 0)
		{
			type = type.MakeGenericType(genericArguments);
		}
		// Needs a public parameterless constructor.
		return (TBaseType)Activator.CreateInstance(type);
	}

	public static Type GetTypeOrThrow(string typeName, string memberName)
	{
		// Type.GetType returns null for a name it cannot resolve, and ThrowIfNotFound turns that
		// into PlatformNotSupportedException.
		Type result = Type.GetType(typeName);
		ReflectionHelpers.ThrowIfNotFound(typeName, result, memberName);
		return result;
	}

	private static void ThrowIfNotFound(string typeName, MemberInfo memberInfo, string memberName)
	{
		if (memberInfo == null)
		{
			// The resource format gets the type name plus, when a member name is given, a resource
			// prefix joined to it, else an empty string.
			throw new PlatformNotSupportedException(string.Format(null, StringResources.GetString(1104240589), typeName, (memberName != null) ? (StringResources.GetString(1104334584) + memberName) : string.Empty));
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
			// The exception still carries the types that did load, with null entries for failures;
			// nulls and types whose namespace cannot be read are dropped.
			return ex.Types.Where(delegate(Type type)
			{
				return type != null && ReflectionHelpers.IsTypeLoadable(type);
			}).ToArray<Type>();
		}
	}

	private static bool IsTypeLoadable(Type type)
	{
		try
		{
			string ns = type.Namespace;
			// Reading Namespace forces resolution that can throw; the length test holds for any
			// successful read, so the result rests on whether the read throws.
			return ns == null || ns.Length >= 0;
		}
		catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException)
		{
			return false;
		}
	}
}
