/*
 * Describes a binary record made of a type header, a pair of 16-bit values and a footer. It
 * serializes these parts in that order and can describe them as text.
 */
using System.Text;
using System.IO;

[VariableSize(Size = 10)]
internal sealed class StateRecord : BinaryRecord2
{
	private RecordType header;
	private Int16PairRecord body;
	private RecordFooter footer;

	public RecordType GetHeader()
	{
		return this.header;
	}

	public void SetHeader(RecordType value)
	{
		this.header = value;
	}

	public Int16PairRecord GetBody()
	{
		return this.body;
	}

	public void SetBody(Int16PairRecord value)
	{
		this.body = value;
	}

	public RecordFooter GetFooter()
	{
		return this.footer;
	}

	public void SetFooter(RecordFooter value)
	{
		this.footer = value;
	}

	/// <summary>
	/// The header goes out as a 16-bit unsigned value before the body and footer. Nothing else,
	/// such as a length, is written here.
	/// </summary>
	public override void WriteBinary(BinaryWriter writer)
	{
		writer.Write((ushort)this.GetHeader());
		BinaryWriterExtensions.WriteItem(writer, this.GetBody());
		BinaryWriterExtensions.WriteItem(writer, this.GetFooter());
	}

	/// <summary>
	/// Body and footer each follow their own heading line and write their own details, so both must
	/// be set before this is called.
	/// </summary>
	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);

		builder.AppendLine(ResourceStrings.GetString(-1865299355) + this.GetHeader().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865296197));
		this.GetBody().AppendDescription(builder);
		builder.AppendLine(ResourceStrings.GetString(-1865299005));
		this.GetFooter().AppendDescription(builder);
	}
}
