/*
 * A packet whose type and length are bound by equality constraints to 8 and 4, and whose content
 * is one uint that defaults to 0.
 */
#pragma warning disable

internal sealed class ValueRecord2 : PacketBase<ValueRecord2>
{
	public ValueRecord2() : base(ValueRecord2.TypeConstraint, ValueRecord2.LengthConstraint)
	{
	}

	public uint GetValue()
	{
		return this.value;
	}

	public void SetValue(uint value)
	{
		this.value = value;
	}

	protected override void WriteContent(BinaryStringWriter stream)
	{
		// Only the value is written as content.
		stream.Write(this.GetValue());
	}

	public static ValueRecord2 Create()
	{
		// The constructor only registers the constraints. Create also sets type, length and value
		// from them, while Clone copies all three from this record.
		ValueRecord2 record = new ValueRecord2();
		record.__ndccf301c81e3155bfbf81659(ValueRecord2.TypeConstraint.GetValue());
		record.__nf6f16cca7407e502e28fede7(ValueRecord2.LengthConstraint.GetValue());
		record.SetValue(ValueRecord2.ValueConstraint.GetValue());
		return record;
	}

	public override ValueRecord2 Clone()
	{
		ValueRecord2 record = new ValueRecord2();
		record.__ndccf301c81e3155bfbf81659(this.__na48369a01a62622a60d906ce());
		record.__nf6f16cca7407e502e28fede7(this.__nd7d57639a29264d22e2aadb4());
		record.SetValue(this.GetValue());
		return record;
	}

	/// <summary>
	/// Each constraint carries a label from StringTable and the expected value.
	/// </summary>
	private static readonly Constraint<ushort>.EqualsConstraint TypeConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 8);

	private static readonly Constraint<uint>.EqualsConstraint LengthConstraint = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535362227), 4u);

	private static readonly Constraint<uint>.EqualsConstraint ValueConstraint = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535150921), 0u);

	private uint value;
}
