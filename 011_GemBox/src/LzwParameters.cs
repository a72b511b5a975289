/*
 * Holds LZW decoding parameters, each validated in its setter. Every setter except SetEarlyChange
 * stores its value before checking it, so a rejected value remains stored after the exception.
 * SetCodeLength derives the table size (2 to the power of the code length), and SetPredictorBits
 * derives the predictor maximum in the same way. The limit setters compare against
 * owner.ComputeChecksum() divided by that table size. Because of this, owner must be assigned and
 * SetCodeLength called before any limit is set; until then the table size is zero.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
internal abstract class LzwParameters
{
	protected EncodedStreamBase owner;

	private ushort codeLength;
	private ushort tableSize;

	private ushort predictorBits;
	private ushort predictorMax;

	private uint earlyChange;
	private uint rowLimit;
	private uint columnLimit;
	private uint fixedFlag;
	private uint heightLimit;
	private uint widthLimit;
	private uint sampleLimit;
	private uint bufferLimit;

	protected LzwParameters() { }

	public ushort GetCodeLength() { return codeLength; }
	/// <summary>
	/// Only 9 and 12 are accepted, giving table sizes 512 and 4096. A value such as 10 still sets
	/// codeLength to 10 and tableSize to 1024 before the throw.
	/// </summary>
	public void SetCodeLength(ushort value)
	{
		this.codeLength = value;
		tableSize = (ushort)Math.Pow(2, codeLength);

		if (codeLength != 9 && codeLength != 12)
			throw new UnsupportedValueException(StringTable.GetString(-1060866189) +
				codeLength.ToString());
	}

	public ushort GetTableSize() { return tableSize; }

	public ushort GetPredictorBits() { return predictorBits; }
	/// <summary>
	/// Only 6 bits is accepted, which derives a predictorMax of 64. Any other value is stored,
	/// along with its power of two, before the exception.
	/// </summary>
	public void SetPredictorBits(ushort value)
	{
		this.predictorBits = value;
		predictorMax = (ushort)Math.Pow(2, predictorBits);

		if (predictorBits != 6)
			throw new UnsupportedValueException(StringTable.GetString(-1060866209) +
				predictorBits.ToString());
	}

	public ushort GetPredictorMax() { return predictorMax; }

	public uint GetEarlyChange() { return earlyChange; }
	/// <summary>
	/// Unlike the other setters, this checks before storing. With a 512-entry table (code length 9)
	/// only zero is allowed; with 4096 any value passes.
	/// </summary>
	public void SetEarlyChange(uint value)
	{
		if (tableSize == 512 && value != 0)
			throw new InvalidValueException(StringTable.GetString(-1060878169));

		earlyChange = value;
	}

	public uint GetRowLimit() { return rowLimit; }
	public void SetRowLimit(uint value)
	{
		this.rowLimit = value;

		// The bound is the checksum divided by the table size. For example, a checksum of 8192
		// with a 4096 table allows values up to 2, so 3 throws.
		if (value > owner.ComputeChecksum() / GetTableSize())
			throw new LimitExceededException(StringTable.GetString(-1060878153));
	}

	public uint GetColumnLimit() { return columnLimit; }
	public void SetColumnLimit(uint value)
	{
		this.columnLimit = value;

		// Same bound as SetRowLimit, but 0xFFFFFFFE is exempt and always accepted.
		if (value > owner.ComputeChecksum() / GetTableSize() &&
			value != 0xFFFFFFFE)
			throw new LimitExceededException(StringTable.GetString(-1060878183));
	}

	public uint GetFixedFlag() { return fixedFlag; }
	public void SetFixedFlag(uint value)
	{
		fixedFlag = value;

		// Exactly 0x1000 (4096) is accepted; everything else throws after being stored.
		if (value != 0x00001000)
			throw new UnsupportedValueException(StringTable.GetString(-1060878084));
	}

	public uint GetHeightLimit() { return heightLimit; }
	public void SetHeightLimit(uint value)
	{
		heightLimit = value;

		if (value > owner.ComputeChecksum() / GetTableSize() &&
			value != 0xFFFFFFFE)
			throw new LimitExceededException(StringTable.GetString(-1060878133));
	}

	public uint GetWidthLimit() { return widthLimit; }
	public void SetWidthLimit(uint value)
	{
		widthLimit = value;

		if (value > owner.ComputeChecksum() / GetTableSize())
			throw new LimitExceededException(StringTable.GetString(-1060878292));
	}

	public uint GetSampleLimit() { return sampleLimit; }
	public void SetSampleLimit(uint value)
	{
		sampleLimit = value;

		// Both 0xFFFFFFFE and 0xFFFFFFFF are exempt. The exception detail formats the value, the
		// checksum, the table size and 0xFFFFFFFE.
		if (value > owner.ComputeChecksum() / GetTableSize() &&
			value != 0xFFFFFFFE && value != 0xFFFFFFFF)
			throw new LimitExceededException(StringTable.GetString(-1060878286), string.Format(StringTable.GetString(-1060878311),
				value, owner.ComputeChecksum(), GetTableSize(),
				0xFFFFFFFE));
	}

	public uint GetBufferLimit() { return bufferLimit; }
	public void SetBufferLimit(uint value)
	{
		bufferLimit = value;

		// No sentinel value is exempt here, unlike the column, height and sample limits.
		if (value > owner.ComputeChecksum() / GetTableSize())
			throw new LimitExceededException(StringTable.GetString(-1060877889));
	}
}
