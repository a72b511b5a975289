/*
 * Holds a record whose body is one 16-bit code page. Reading it also switches the reader to that
 * code page's encoding, so text read afterwards decodes with it; writing emits the same value.
 * Default and copied entries first set the two base values, from the static descriptors or from
 * the source, and then set the code page.
 */
using System.Text;

internal sealed class CodePageEntry : RecordBase<CodePageEntry>
{
	public CodePageEntry() : base(CodePageEntry.codePageDescriptor, CodePageEntry.modeDescriptor)
	{
	}

	public ushort CodePage()
	{
		return this.codePage;
	}

	public void SetCodePage(ushort value)
	{
		this.codePage = value;
	}

	protected override void __nadb60fb28f991052ba880f57(ExtendedBinaryReader reader)
	{
		this.SetCodePage(reader.ReadUInt16());
		// Encoding.GetEncoding throws for a code page the runtime cannot provide, so a bad value
		// fails the read at this point.
		reader.SetEncoding(Encoding.GetEncoding((int)this.CodePage()));
	}

	protected override void WriteBody(RecordWriter writer)
	{
		writer.Write(this.CodePage());
	}

	public static CodePageEntry CreateDefault()
	{
		CodePageEntry result = new CodePageEntry();
		result.__n592ff25a8c100359db146ec6(CodePageEntry.codePageDescriptor.bmtt());
		result.__n45ab453974e537fd20837710(CodePageEntry.modeDescriptor.bmtt());
		result.SetCodePage(1252);
		return result;
	}

	public override CodePageEntry __nf21c58efe01c5c85484fb365()
	{
		CodePageEntry copy = new CodePageEntry();
		copy.__n592ff25a8c100359db146ec6(this.__n4c2562484e7cecb63bc03a2e());
		copy.__n45ab453974e537fd20837710(this.GetReservedValue());
		copy.SetCodePage(this.CodePage());
		return copy;
	}

	private ushort codePage;

	private static FieldDescriptor<ushort>.Descriptor codePageDescriptor = new FieldDescriptor<ushort>.Descriptor("CodePage", 3);

	private static readonly FieldDescriptor<uint>.Descriptor modeDescriptor = new FieldDescriptor<uint>.Descriptor("PreferCompoundDocumentMode", 2u);
}
