using System;
using System.Diagnostics;

/// <summary>
/// Represents a value with an optional format prefix.
/// </summary>
internal readonly struct FormattedValue : IEquatable<FormattedValue>, IFormattable
{
	#region field

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Value2 myValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphKey myFormatValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor mysValueType = new ValueDescriptor(StringTable.GetLabel(-535600462), ObjectType.Double, 115, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor mysFormatValue = new ValueDescriptor(StringTable.GetLabel(-535600614), ObjectType.String, 115, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	#endregion

	#region construction

	/// <summary>
	/// A null value is rejected here, unlike the format, which may be null and then leaves no
	/// prefix.
	/// </summary>
	public FormattedValue(string value, string format = null)
	{
		if (value == null)
			throw new ArgumentNullException(StringTable.GetLabel(-535542572));

		myValue = GlyphKey.Create(value);
		myFormatValue = GlyphKey.CreateOrNull(format);
	}

	public FormattedValue(DateTimeOffset value, string format = null)
	{
		myValue = PdfDateConverter.FromDateTimeOffset(value);
		myFormatValue = GlyphKey.CreateOrNull(format);
	}

	public FormattedValue(double value, string format = null)
	{
		myValue = NumericLiteral.Create(value);
		myFormatValue = GlyphKey.CreateOrNull(format);
	}

	internal FormattedValue(Value2 value, GlyphKey format)
	{
		myValue = value;
		myFormatValue = format;
	}

	#endregion

	#region public

	/// <summary>
	/// Gets a .NET value represented by this <see cref="FormattedValue"/> instance.
	/// </summary>
	/// <seealso cref="GetFormat"/>
	public object GetNativeValue()
	{
		// A default-constructed instance holds no value, so this returns null rather than
		// throwing.
		if (myValue == null)
			return null;

		switch (myValue.GetUnderlying())
		{
			case PdfObjectType.Number:
				return ((NumericLiteral)myValue).GetDouble();

			case PdfObjectType.String:
				var value = (GlyphKey)myValue;

				DateTimeOffset dateTimeOffset;
				// Strings that parse as dates come back as DateTimeOffset, so a string constructor
				// argument in date form round-trips as a date, not as text.
				if (PdfDateConverter.TryGetDateTimeOffset(value, out dateTimeOffset))
					return dateTimeOffset;

				return value.ToString();

			default:
				return myValue.ToString();
		}
	}

	/// <summary>
	/// Gets a format value represented by this <see cref="FormattedValue"/> instance.
	/// </summary>
	/// <seealso cref="GetNativeValue"/>
	public string GetFormat() => myFormatValue?.ToString();

	#endregion

	#region IEquatable

	/// <summary>
	/// Indicates whether the current <see cref="FormattedValue"/> instance is equal to another <see cref="FormattedValue"/> instance.
	/// </summary>
	/// <param name="other">The other <see cref="FormattedValue"/>.</param>
	public bool Equals(FormattedValue other)
	{
		// Two instances are equal only when both value and format match, with null matching only
		// null on each side.
		if (myValue != null ? myValue.Equals(other.myValue) : other.myValue == null)
			return myFormatValue?.Equals(other.myFormatValue) ?? (other.myFormatValue == null);

		return false;
	}

	/// <summary>
	/// Indicates whether the current <see cref="FormattedValue"/> instance is equal to another <see cref="object"/> instance.
	/// </summary>
	/// <param name="obj">The other <see cref="object"/>.</param>
	public override bool Equals(object obj)
	{
		if (obj is FormattedValue)
		{
			var value = (FormattedValue)obj;
			return Equals(value);
		}
		return false;
	}

	#endregion

	#region Comparer

	/// <summary>
	/// Serves as a hash function for a particular type.
	/// </summary>
	public override int GetHashCode() => HashBuilder.Combine(HashCodeExtensions.SafeHashCode(myValue), HashCodeExtensions.SafeHashCode(myFormatValue));

	#endregion

	#region ToString

	/// <summary>
	/// Converts the format and value pair to the equivalent <see cref="string"/> representation, using the specified culture-specific format information and format.
	/// </summary>
	/// <param name="format">A numeric format string.</param>
	/// <param name="provider">An object that supplies culture-specific formatting information.</param>
	/// <returns>The string representation of value of current instance.</returns>
	/// <seealso cref="ToString()"/>
	public string ToString(string format, IFormatProvider provider)
	{
		string value;

		object valueObj = GetNativeValue();
		switch (valueObj)
		{
			case double number:
				value = number.ToString(format, provider);
				break;

			case string text:
				value = text;
				break;

			case DateTimeOffset dateTimeOffset:
				value = dateTimeOffset.ToString(format, provider);
				break;

			default:
				// A value of any other type is formatted without the format or provider arguments.
				value = valueObj == null ? string.Empty : GetNativeValue().ToString();
				break;
		}

		string formatValue = GetFormat();
		// The format string is prepended as a prefix, not applied as a format pattern; for example
		// format "$" and value 5 give "$5".
		if (formatValue != null)
			value = formatValue + value;

		return value;
	}

	/// <summary>
	/// Converts the format and value pair to the equivalent <see cref="string"/> representation using the default format.
	/// </summary>
	/// <returns>The string representation of value of current instance.</returns>
	/// <seealso cref="ToString(string, IFormatProvider)"/>
	public override string ToString() => ToString(null, null);

	#endregion

	#region DataObject

	/// <summary>
	/// A dictionary is read back as a value and format pair; anything else becomes a value without
	/// a format, mirroring ToDataObject.
	/// </summary>
	internal static FormattedValue FromValue(Value2 value)
	{
		value = value.ToDirect();
		if (value.GetUnderlying() == PdfObjectType.Dictionary)
		{
			var dictionary = (PdfDictionary2)value;
			return new FormattedValue(dictionary.GetValue(mysValueType), (GlyphKey)dictionary.GetValue(mysFormatValue));
		}
		else
			return new FormattedValue(value, null);
	}

	internal Value2 ToDataObject()
	{
		// A dictionary is written only when there is a format or no value, so a plain value is
		// stored directly and FromValue reads either form.
		if (myFormatValue != null || myValue == null)
		{
			var dictionary = PdfDictionary2.WithCapacity(2);
			dictionary.Set(mysValueType, myValue);
			dictionary.Set(mysFormatValue, myFormatValue);

			return dictionary;
		}
		else
			return myValue.ResolveReference();
	}

	#endregion

	#region Equality operator

	/// <summary>
	/// Indicates whether a specified <see cref="FormattedValue"/> is equal to another specified <see cref="FormattedValue"/>.
	/// </summary>
	/// <param name="value1">The first value.</param>
	/// <param name="value2">The second value.</param>
	public static bool operator ==(FormattedValue value1, FormattedValue value2) => value1.Equals(value2);

	/// <summary>
	/// Indicates whether a specified <see cref="FormattedValue"/> is not equal to another specified <see cref="FormattedValue"/>.
	/// </summary>
	/// <param name="value1">The first value.</param>
	/// <param name="value2">The second value.</param>
	public static bool operator !=(FormattedValue value1, FormattedValue value2) => !(value1 == value2);

	#endregion
}
