/*
 * Wraps reflection in small helpers that turn member names into typed delegates, field values,
 * attributes and instances. Delegate builders resolve a member by name once and bind it with
 * Delegate.CreateDelegate. GetRequiredType relies on EnsureSupported to turn an unresolved type
 * name into a PlatformNotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace GemBox
{
	internal static partial class ReflectionHelper
	{
		public static TDelegate CreateMethodDelegate<TDelegate>(this Type type, string methodName, bool isStatic)
		{
			Type delegateType;
			delegateType = typeof(TDelegate);
			// The delegate's own signature, found through a method whose name comes from jm.bni,
			// supplies the parameter types that pick the overload.
			IEnumerable<ParameterInfo> parameters = delegateType.GetMethod(jm.bni(-803121814)).GetParameters();
			// For an instance method the first delegate parameter is the target object, so it is
			// skipped; a delegate (Foo, int) looks up methodName(int).
			Type[] parameterTypes = parameters.Skip(isStatic ? 0 : 1).Select(parameter => parameter.ParameterType).ToArray();
			return (TDelegate)(object)Delegate.CreateDelegate(delegateType, type.GetMethod(methodName, parameterTypes));
		}

		public static Func<TType, TValue> CreatePropertyGetter<TType, TValue>(string propertyName)
		{
			return (Func<TType, TValue>)(object)Delegate.CreateDelegate(typeof(Func<TType, TValue>), typeof(TType).GetProperty(propertyName).GetGetMethod());
		}

		public static Action<TType, TValue> CreatePropertySetter<TType, TValue>(string propertyName)
		{
			return (Action<TType, TValue>)(object)Delegate.CreateDelegate(typeof(Action<TType, TValue>), typeof(TType).GetProperty(propertyName).GetSetMethod());
		}

		public static IEnumerable<FieldInfo> GetStaticFields(this Type type)
		{
			FieldFilter filter;
			filter = new FieldFilter();
			filter.DeclaringType = type;
			// Keeps the public static fields that FieldFilter.emx accepts; the filter object
			// carries the type to it.
			return System.Linq.Enumerable.Where<FieldInfo>((System.Collections.Generic.IEnumerable<FieldInfo>)filter.DeclaringType.GetFields(BindingFlags.Static | BindingFlags.Public), new Func<FieldInfo, bool>(filter.emx));
		}

		public static TAttribute GetCustomAttribute<TAttribute>(this MemberInfo member)
		where TAttribute : Attribute
		{
			return (TAttribute)(object)Attribute.GetCustomAttribute(member, typeof(TAttribute));
		}

		public static IEnumerable<TAttribute> GetCustomAttributes<TAttribute>(this MemberInfo member)
		where TAttribute : Attribute
		{
			return (IEnumerable<TAttribute>)(object)Attribute.GetCustomAttributes(member, typeof(TAttribute));
		}

		public static object GetStaticFieldValue(this Type type, string fieldName)
		{
			return type.GetField(fieldName).GetValue(null);
		}

		public static TEnum GetEnumValue<TEnum>(string fieldName)
		{
			// Enum members are public static fields, so GetEnumValue<DayOfWeek>("Friday") returns
			// DayOfWeek.Friday.
			return (TEnum)GetStaticFieldValue(typeof(TEnum), fieldName);
		}

		public static TBaseType CreateInstance<TBaseType>(this Type type, Type[] typeArguments)
		{
			// Null or empty arguments keep the type as given; typeof(List<>) with int becomes
			// List<int>.
			if (typeArguments != null && typeArguments.Length != 0)
				type = type.MakeGenericType(typeArguments);
			return (TBaseType)Activator.CreateInstance(type);
		}

		public static Type GetRequiredType(string typeName, string details)
		{
			Type type;
			type = Type.GetType(typeName);
			// Type.GetType yields null for an unresolved name; this turns that into an exception.
			EnsureSupported(typeName, (MemberInfo)type, details);
			return type;
		}

		private static void EnsureSupported(string name, MemberInfo member, string details)
		{
			if (member != null)
				return;
			// Details, when given, follow a jm.bni prefix; otherwise nothing is added.
			throw new PlatformNotSupportedException(string.Format(null, jm.bni(-803121795), new object[]
			{
				name,
				details != null ? jm.bni(-803130567) + details : string.Empty
			}));
		}

		private sealed partial class FieldFilter
		{
			public Type DeclaringType;
		}
	}
}
