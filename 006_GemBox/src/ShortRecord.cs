/*
 * Record with a single ushort body. Its two validators expect 44 under FFID and 2 under LCB.
 * ReadBody and WriteBody move the body as one unsigned 16-bit value.
 */
using GemBox.Document;

using System.Diagnostics.CodeAnalysis;

internal sealed class ShortRecord : ValueBase<ShortRecord>
{
	private ushort value;

	public ShortRecord() : base(IdValidator, SizeValidator)
	{
	}

	private static readonly Validator<ushort>.EqualityValidator IdValidator = new Validator<ushort>.EqualityValidator("FFID", 44);
	private static readonly Validator<uint>.EqualityValidator SizeValidator = new Validator<uint>.EqualityValidator("LCB", 2U);

	public ushort GetValue()
	{
		return this.value;
	}

	public void SetValue(ushort value)
	{
		this.value = value;
	}

	/// <summary>
	/// Passes each validator's expected value to the base and starts the body at 65535.
	/// </summary>
	public static ShortRecord CreateDefault()
	{
		ShortRecord record = new ShortRecord();
		record.__n013a075e5ad1088c0bf3cd33(IdValidator.GetValue());
		record.__n68971b0089bd69343a665066(SizeValidator.GetValue());
		record.SetValue(65535);
		return record;
	}

	/// <summary>
	/// Copies both base values and the body into a new instance, so changes to the clone do not
	/// affect this one.
	/// </summary>
	public override ShortRecord Clone()
	{
		ShortRecord record = new ShortRecord();
		record.__n013a075e5ad1088c0bf3cd33(this.__n65ce78b65f5dcf62d7076b63());
		record.__n68971b0089bd69343a665066(this.__nb895ec34fe6101546bbe5978());
		record.SetValue(this.GetValue());
		return record;
	}

	protected override void ReadBody(BinaryDataReader reader)
	{
		this.SetValue(reader.ReadUInt16());
	}

	protected override void WriteBody(PaddedStringWriter writer)
	{
		writer.Write(this.GetValue());
	}
}
