internal sealed partial class RecordEntry : KeyedRecord<RecordEntry>, fep {
	/// <summary>
	/// Fixed values: recordType goes to the base constructor, and the rest are the literal type and
	/// reserved fields that WriteTo emits around the title and label.
	/// </summary>
	private static readonly Constraint<ushort>.EqualsConstraint recordType = new(StringTable.GetLabel(-535780343), 0x002f);
	private static readonly Constraint<uint>.EqualsConstraint titleReserved1 = new(StringTable.GetLabel(-535150320), 0x0000_0000U);
	private static readonly Constraint<ushort>.EqualsConstraint titleReserved2 = new(StringTable.GetLabel(-535150336), 0x0000);
	private static readonly Constraint<ushort>.EqualsConstraint labelRecordType = new(StringTable.GetLabel(-535150288), 0x0030);
	private static readonly Constraint<uint>.EqualsConstraint labelReserved1 = new(StringTable.GetLabel(-535150304), 0x0000_0000U);
	private static readonly Constraint<ushort>.EqualsConstraint labelReserved2 = new(StringTable.GetLabel(-535150256), 0x0000);

	public RecordEntry()
		: base(recordType) {
	}

	/// <summary>
	/// Output order: optional header, key, a sized title block with two reserved fields, optional
	/// body, then the label record type and a sized label block ending in the Guid and revision.
	/// </summary>
	public override void WriteTo(BinaryStringWriter a) {
		this.Header?.WriteTo(a);
		a.Write(this.GetKey());
		int b;
		// Counts title.Length characters; for example, "Ab" gives 4 + 2 + 4 + 2 = 12.
		b = 4 + this.GetTitle().Length + 4 + 2;
		a.Write(b);
		a.agrt(this.GetTitle(), null, true, false, 1);
		a.Write(titleReserved1.GetValue());
		a.Write(titleReserved2.GetValue());
		this.Body?.WriteTo(a);
		a.Write(labelRecordType.GetValue());
		int c;
		// Same as the title size plus 16 for the Guid; label "X" gives 4 + 1 + 4 + 2 + 16 = 27,
		// with the revision not counted.
		c = 4 + this.GetLabel().Length + 4 + 2 + 16;
		a.Write(c);
		a.agrt(this.GetLabel(), null, true, false, 1);
		a.Write(labelReserved1.GetValue());
		a.Write(labelReserved2.GetValue());
		a.Write(this.GetSessionGuid().ToByteArray());
		a.Write(this.GetRevision());
	}
	public override RecordEntry Clone() {
		RecordEntry a;
		a = new RecordEntry();
		a.__ndccf301c81e3155bfbf81659(this.GetKey());
		a.SetRevision(this.GetRevision());
		a.SetLabel(this.GetLabel());
		a.SetTitle(this.GetTitle());
		a.Body = this.Body;
		a.Header = this.Header;
		a.SetSessionGuid(this.GetSessionGuid());
		a.SetFlags(this.GetFlags());
		a.SetOwnerId(this.GetOwnerId());
		return a;
	}
}
