using System.IO;
using System.Text;

/// <summary>
/// Twelve bytes, which is three four-byte floats.
/// </summary>
[SizeAttribute(Size = 12)]
internal sealed class SingleTripleRecord : SerializableRecord
{
	/// <summary>
	/// The three values are read and written in declaration order (first, second, third), so the
	/// field order is the wire order.
	/// </summary>
	private float firstValue;

	private float secondValue;

	private float thirdValue;

	public SingleTripleRecord()
	{
	}

	public float GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(float value)
	{
		firstValue = value;
	}

	public float GetSecondValue()
	{
		return secondValue;
	}

	public void SetSecondValue(float value)
	{
		secondValue = value;
	}

	public float GetThirdValue()
	{
		return thirdValue;
	}

	public void SetThirdValue(float value)
	{
		thirdValue = value;
	}

	/// <summary>
	/// Retrieves a value from the specified binary stream.
	/// </summary>
	/// <param name="reader">Source <see cref="T:System.IO.BinaryReader" /> instance to retrieve a value from.</param>
	public override void __n0901b397232aadef4b66a7a3(BinaryReader reader)
	{
		// The read order must match WriteTo; changing one without the other shifts every value on
		// a round trip.
		SetFirstValue(reader.ReadSingle());
		SetSecondValue(reader.ReadSingle());
		SetThirdValue(reader.ReadSingle());
	}

	/// <summary>
	/// Persists a value in the specified binary stream.
	/// </summary>
	/// <param name="writer">Destination <see cref="T:System.IO.BinaryWriter" /> instance to persist a value to.</param>
	public override void WriteTo(BinaryWriter writer)
	{
		// Each float is written as four bytes, which mirrors the three ReadSingle calls.
		writer.Write(GetFirstValue());
		writer.Write(GetSecondValue());
		writer.Write(GetThirdValue());
	}

	public override void AppendDebugString(StringBuilder builder)
	{
		// The base text comes first, and then one labelled line is added for each value.
		base.AppendDebugString(builder);
		builder.AppendLine(StringTable.GetLabel(-535790437) + GetFirstValue());
		builder.AppendLine(StringTable.GetLabel(-535790452) + GetSecondValue());
		builder.AppendLine(StringTable.GetLabel(-535790403) + GetThirdValue());
	}
}
