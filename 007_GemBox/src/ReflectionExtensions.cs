/*
 * Reflection helpers that bind methods and properties to typed delegates, read static fields and
 * custom attributes, and create instances of types, closing generic types first when type
 * arguments are given. They also resolve a type by name, throwing PlatformNotSupportedException
 * when it is absent, and list the types of an assembly that can actually be loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class ReflectionExtensions
{
	/// <summary>
	/// Takes the parameter types from TDelegate's Invoke signature. When isFirstParameterType is
	/// false, the first parameter is skipped because it is the instance target, so Func&lt;Foo,
	/// int, string&gt; looks for a method taking one int. Returns default when no matching method
	/// exists.
	/// </summary>
	public static TDelegate GetMethodDelegate<TDelegate>(this Type type, string methodName, bool isFirstParameterType)
	{
		var delegateType = typeof(TDelegate);
		var methodInfo = type.GetMethod(methodName, delegateType.GetMethod(nameof(Action.Invoke))!.GetParameters().Skip(isFirstParameterType ? 0 : 1).Select(x => x.ParameterType).ToArray());

		return methodInfo is object ? (TDelegate)(object)Delegate.CreateDelegate(delegateType, methodInfo) : default!;
	}

	public static Func<TType, TValue> CreateGetter<TType, TValue>(string propertyName) => (Func<TType, TValue>)Delegate.CreateDelegate(typeof(Func<TType, TValue>), typeof(TType).GetProperty(propertyName)!.GetGetMethod()!);

	public static Action<TType, TValue> CreateSetter<TType, TValue>(string propertyName) => (Action<TType, TValue>)Delegate.CreateDelegate(typeof(Action<TType, TValue>), typeof(TType).GetProperty(propertyName)!.GetSetMethod()!);

	/// <summary>
	/// Returns only the public static fields whose declared type is exactly type; fields of
	/// subtypes are not included.
	/// </summary>
	public static IEnumerable<FieldInfo> GetStaticFieldsOfType(this Type type) => type.GetFields(BindingFlags.Static | BindingFlags.Public).Where(x => x.FieldType == type);

	public static TAttribute GetAttribute<TAttribute>(this MemberInfo memberInfo) where TAttribute : Attribute => (TAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(TAttribute));

	public static IEnumerable<TAttribute> GetAttributes<TAttribute>(this MemberInfo memberInfo) where TAttribute : Attribute => (IEnumerable<TAttribute>)Attribute.GetCustomAttributes(memberInfo, typeof(TAttribute));

	public static object GetStaticFieldValue(this Type type, string fieldName) => type.GetField(fieldName).GetValue(null);

	public static TEnum GetEnumValue<TEnum>(string fieldName) => (TEnum)GetStaticFieldValue(typeof(TEnum), fieldName);

	/// <summary>
	/// A null or empty typeArguments uses type unchanged; otherwise type is closed over the
	/// arguments first. Activator.CreateInstance requires a public parameterless constructor.
	/// </summary>
	public static TBaseType CreateInstance<TBaseType>(this Type type, Type[] typeArguments)
	{
		if (typeArguments is object && typeArguments.Length > 0)
			type = type.MakeGenericType(typeArguments);

		return (TBaseType)Activator.CreateInstance(type);
	}

	/// <summary>
	/// The exception message names typeName and adds reason after a space when reason is not null.
	/// </summary>
	public static Type GetTypeByName(string typeName, string reason)
	{
		var type = Type.GetType(typeName);

		ThrowIfNull(typeName, type, reason);

		return type;
	}

	private static void ThrowIfNull(string feature, MemberInfo memberInfo, string reason)
	{
		if (memberInfo is null)
			throw new PlatformNotSupportedException(string.Format(null, "{0} is not supported on this platform.{1}", feature, reason is object ? " " + reason : string.Empty));
	}

	public static AssemblyName GetAssemblyName(this Assembly assembly) => new AssemblyName(assembly.FullName);

	/// <summary>
	/// When loading throws, the result keeps only the non-null entries of the exception's Types
	/// array that IsTypeLoaded accepts.
	/// </summary>
	public static Type[] GetLoadableTypes(this Assembly assembly)
	{
		// DotNet when trying to load Types in the assembly will raise ReflectionTypeLoadException with an incomplete array in Types property.
		try
		{
			return assembly.GetTypes();
		}
		catch (ReflectionTypeLoadException exception)
		{
			return exception.Types.Where(x => x is object && IsTypeLoaded(x)).ToArray();
		}
	}

	/// <summary>
	/// Reading Namespace is used as the probe; a FileNotFoundException or TypeLoadException while
	/// reading it marks the type as not loaded.
	/// </summary>
	private static bool IsTypeLoaded(Type type)
	{
		try
		{
			var isLoaded = type.Namespace;

			return isLoaded is null || !(isLoaded.Length < 0);
		}
		catch (Exception exception) when (exception is FileNotFoundException || exception is TypeLoadException)
		{
			return false;
		}
	}
}
