/// <summary>
///   Represents an eight-byte structure made of two 32-bit integer values.</summary>
[Layout(Size = 8)]
internal sealed class IntPair3 : StructureBase
{
	/// <summary>
	///   Contains the first value.</summary>
	private int first;

	/// <summary>
	///   Contains the second value.</summary>
	private int second;

	public IntPair3()
	{
	}

	/// <summary>
	///   Gets the first value.</summary>
	public int GetFirst() => first;

	/// <summary>
	///   Sets the first value.</summary>
	public void SetFirst(int value)
	{
		first = value;
	}

	/// <summary>
	///   Gets the second value.</summary>
	public int GetSecond() => second;

	/// <summary>
	///   Sets the second value.</summary>
	public void SetSecond(int value)
	{
		second = value;
	}

	/// <summary>
	///   Reads both values from the specified reader.</summary>
	public override void Read(System.IO.BinaryReader reader)
	{
		// Values are read in the same order Write uses. Each takes four little-endian bytes, eight
		// in total, which matches the declared layout size.
		SetFirst(reader.ReadInt32());
		SetSecond(reader.ReadInt32());
	}

	/// <summary>
	///   Writes both values to the specified writer.</summary>
	public override void Write(System.IO.BinaryWriter writer)
	{
		// The first value must be written before the second to match Read.
		writer.Write(GetFirst());
		writer.Write(GetSecond());
	}

	/// <summary>
	///   Appends the string representation of this instance, including the values of its base classes, to the
	///   specified string builder.</summary>
	public override void Describe(System.Text.StringBuilder sb)
	{
		// Base fields are described first, so they appear above these two lines.
		base.Describe(sb);
		sb.AppendLine(ResourceStrings.ResolveString(1898319496) + GetFirst());
		sb.AppendLine(ResourceStrings.ResolveString(1898319491) + GetSecond());
	}
}
