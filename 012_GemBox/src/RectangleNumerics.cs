/*
 * A byte-valued metadata entry that carries its own data-type tag. It formats the byte with a
 * fixed format string in the invariant culture. Besides what the base accepts, it also takes int
 * values from 0 to 255.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

internal sealed class RectangleNumerics : ValueBase<byte>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ExifDataType dataType;

	public RectangleNumerics(ValueSeries<byte> values, ExifDataType dataType) : base(values)
	{
		this.dataType = dataType;
	}

	public RectangleNumerics(ValueSource source, ExifDataType dataType) : base(source)
	{
		this.dataType = dataType;
	}

	/// <summary>
	/// Casting to CellBase selects the base copy constructor; the data-type tag is then copied
	/// here.
	/// </summary>
	private RectangleNumerics(RectangleNumerics a) : base((CellBase)a)
	{
		dataType = a.GetDataType();
	}

	[SpecialName]
	public override ExifDataType GetDataType()
	{
		return dataType;
	}

	[SpecialName]
	protected override string FormatValue()
	{
		return GetTypedValue().ToString(StringResources.GetString(1104324850), CultureInfo.InvariantCulture);
	}

	public override bool TrySetValue(object value)
	{
		if (base.TrySetValue(value))
		{
			return true;
		}
		// The int path runs only when the base conversion has refused the value. An int outside 0
		// to 255 returns false without asking the base again.
		if (value is int valueInt)
		{
			if (valueInt >= 0 && valueInt <= 255)
			{
				SetTypedValue((byte)valueInt);
				return true;
			}
			return false;
		}
		// Any other type goes to the base a second time, with the same value.
		return base.TrySetValue(value);
	}

	public override CloneableValue Clone()
	{
		return new RectangleNumerics(this);
	}
}
