/*
 * A binary record declared through LayoutAttribute as 108 bytes, holding a header, four unsigned
 * values, a font category, an extra block and three scale factors. Write emits the fields in
 * declaration order through BinaryWriter. Describe appends a labelled line per field in the same
 * order and hands the header and extra block to their own Describe.
 */
using System.IO;
using System.Text;

[LayoutAttribute(Size = 108)]
internal sealed class MetadataRecord : StructureBase
{
	private fat header;

	private uint firstValue;

	private uint secondValue;

	private uint thirdValue;

	private uint fourthValue;

	private FontCategory kind;

	private dvd extra;

	private float scaleX;

	private float scaleY;

	private float scaleZ;

	public MetadataRecord()
	{
		// A freshly built record already has both parts for Write and Describe to use.
		SetHeader(new fat());
		SetExtra(new dvd());
	}

	public fat GetHeader()
	{
		return header;
	}

	public void SetHeader(fat value)
	{
		header = value;
	}

	public uint GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(uint value)
	{
		firstValue = value;
	}

	public uint GetSecondValue()
	{
		return secondValue;
	}

	public void SetSecondValue(uint value)
	{
		secondValue = value;
	}

	public uint GetThirdValue()
	{
		return thirdValue;
	}

	public void SetThirdValue(uint value)
	{
		thirdValue = value;
	}

	public uint GetFourthValue()
	{
		return fourthValue;
	}

	public void SetFourthValue(uint value)
	{
		fourthValue = value;
	}

	public FontCategory GetKind()
	{
		return kind;
	}

	public void SetKind(FontCategory value)
	{
		kind = value;
	}

	public dvd GetExtra()
	{
		return extra;
	}

	public void SetExtra(dvd value)
	{
		extra = value;
	}

	public float GetScaleX()
	{
		return scaleX;
	}

	public void SetScaleX(float value)
	{
		scaleX = value;
	}

	public float GetScaleY()
	{
		return scaleY;
	}

	public void SetScaleY(float value)
	{
		scaleY = value;
	}

	public float GetScaleZ()
	{
		return scaleZ;
	}

	public void SetScaleZ(float value)
	{
		scaleZ = value;
	}

	public override void Write(BinaryWriter writer)
	{
		// This order defines the byte layout; reordering these calls changes the output bytes.
		BinaryWriterExtensions.WriteItem<fat>(writer, GetHeader());
		// BinaryWriter writes these uints, and the floats below, as 4 bytes each in little-endian
		// order.
		writer.Write(GetFirstValue());
		writer.Write(GetSecondValue());
		writer.Write(GetThirdValue());
		writer.Write(GetFourthValue());
		// The category is stored as its numeric value widened to uint.
		writer.Write((uint)GetKind());
		BinaryWriterExtensions.WriteItem<dvd>(writer, GetExtra());
		writer.Write(GetScaleX());
		writer.Write(GetScaleY());
		writer.Write(GetScaleZ());
	}

	public override void Describe(StringBuilder builder)
	{
		// Base output comes first, then one line or nested block per field.
		base.Describe(builder);
		GetHeader().Describe(builder);
		builder.AppendLine(ResourceStrings.ResolveString(1898317919) + GetFirstValue().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898317896) + GetSecondValue().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898317947) + GetThirdValue().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898317925) + GetFourthValue().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898317968) + GetKind().ToString());
		GetExtra().Describe(builder);
		builder.AppendLine(ResourceStrings.ResolveString(1898318008) + GetScaleX().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898317994) + GetScaleY().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898318038) + GetScaleZ().ToString());
	}
}
