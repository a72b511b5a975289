/*
 * Field attribute pairing a value with a name. At type initialization every ValueNameAttribute on
 * public fields of ValueSource is gathered into one static value-to-name map, which LookupName
 * queries.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
internal sealed class ValueNameAttribute : Attribute
{

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<object, string> valueNames;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;

	// Constructors

	static ValueNameAttribute()
	{
		ValueNameAttribute.valueNames = new Dictionary<object, string>();
		foreach (FieldInfo field in typeof(ValueSource).GetFields())
		{
			foreach (ValueNameAttribute attribute in field.GetCustomAttributes<ValueNameAttribute>(false))
			{
				// When one value carries several names, the last one read wins, and reflection
				// gives fields in no guaranteed order.
				ValueNameAttribute.valueNames[attribute.GetValue()] = attribute.GetName();
			}
		}
	}

	public ValueNameAttribute(object value, string description)
	{
		this.value = value;
		this.name = description;
	}

	// Methods

	public object GetValue()
	{
		return this.value;
	}

	public string GetName()
	{
		return this.name;
	}

	public static string LookupName(TiffTagId ifdEntryType, object value)
	{
		string result;
		// ifdEntryType plays no part; lookup uses Equals on the value alone, so boxed values match
		// only the same type and value. Unknown values give null, and a null value throws.
		if (!ValueNameAttribute.valueNames.TryGetValue(value, out result))
			return null;
		return result;
	}
}
