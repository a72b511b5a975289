/*
 * Builds dictionaries that map enum values to data read from attributes on their members, by
 * reflecting over the enum type's static fields. The general ToAttributeValueDictionary does the
 * work; the other overloads fix the selector to return the attribute itself or a
 * DescriptionAttribute's text, and default inherit to false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using External.Collections;

using JetBrains.Annotations;

namespace External
{
	internal static class EnumHelpers
	{
		[NotNull]
		[Pure]
		public static IDictionary<TEnum, TValue> ToAttributeValueDictionary<TEnum, TAttribute, TValue>([NotNull] Func<TAttribute, TValue> selector, bool inherit)
			where TAttribute : Attribute
		{
			// An enum's named members are its static fields, so each member yields one key. A
			// member without the attribute passes null to the selector. Members sharing a numeric
			// value produce the same key, and Enumerable.ToDictionary decides what happens then.
			// inherit goes to that method, not to GetCustomAttribute.
			return Enumerable.ToDictionary(
				Enumerable.Where(typeof(TEnum).GetFields(), f => f.IsStatic),
				f => (TEnum)f.GetValue(null),
				f => selector((TAttribute)Attribute.GetCustomAttribute(f, typeof(TAttribute))),
				(IEqualityComparer<TEnum>)null,
				inherit);
		}

		[NotNull]
		[Pure]
		public static IDictionary<TEnum, TValue> ToAttributeValueDictionary<TEnum, TAttribute, TValue>([NotNull] Func<TAttribute, TValue> selector)
			where TAttribute : Attribute
		{
			return ToAttributeValueDictionary<TEnum, TAttribute, TValue>(selector, false);
		}

		[NotNull]
		[Pure]
		public static IDictionary<TEnum, TAttribute> ToAttributeDictionary<TEnum, TAttribute>()
			where TAttribute : Attribute
		{
			return ToAttributeValueDictionary<TEnum, TAttribute, TAttribute>(a => a);
		}

		[NotNull]
		[Pure]
		public static IDictionary<TEnum, string> ToDescriptionDictionary<TEnum>(bool inherit)
		{
			// A member without a DescriptionAttribute reaches this lambda as null, so reading
			// Description throws.
			return ToAttributeValueDictionary<TEnum, DescriptionAttribute, string>(a => a.Description, inherit);
		}

		[NotNull]
		[Pure]
		public static IDictionary<TEnum, string> ToDescriptionDictionary<TEnum>()
		{
			return ToDescriptionDictionary<TEnum>(false);
		}
	}
}
