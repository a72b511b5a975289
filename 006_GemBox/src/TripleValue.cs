/*
 * Binary record of three Vector3Record components. The constructor creates each one empty, so none
 * is null unless a setter assigns null. WriteBinary writes them in the order first, second, third,
 * and AppendDebugText prints a label line before each one after the base text.
 */
using System.IO;
using System.Text;

/// <summary>
/// Declares a size of 3 * (6 + 6) = 36 for the three components; keep it in step with what
/// WriteBinary writes.
/// </summary>
[VariableSize(Size = 3 * (6 + 6))]
internal sealed class TripleValue : BinaryRecord2
	{
	private Vector3Record first;
	private Vector3Record second;
	private Vector3Record third;

	public TripleValue()
	{
		this.SetFirstComponent(new Vector3Record());
		this.SetSecondComponent(new Vector3Record());
		this.SetThirdComponent(new Vector3Record());
	}

	public Vector3Record GetFirstComponent()
	{
		return first;
	}

	public void SetFirstComponent(Vector3Record value)
	{
		first = value;
	}

	public Vector3Record GetSecondComponent()
	{
		return second;
	}

	public void SetSecondComponent(Vector3Record value)
	{
		second = value;
	}

	public Vector3Record GetThirdComponent()
	{
		return third;
	}

	public void SetThirdComponent(Vector3Record value)
	{
		third = value;
	}

	public override void WriteBinary(BinaryWriter writer)
	{
		// This call order defines the binary layout, so reordering these calls changes the output
		// bytes.
		BinaryWriterExtensions.WriteItem(writer, this.GetFirstComponent());
		BinaryWriterExtensions.WriteItem(writer, this.GetSecondComponent());
		BinaryWriterExtensions.WriteItem(writer, this.GetThirdComponent());
	}

	public override void AppendDebugText(StringBuilder sb)
	{
		base.AppendDebugText(sb);
		sb.AppendLine(ResourceStrings.GetString(-1865299085));
		this.GetFirstComponent().AppendDebugText(sb);
		sb.AppendLine(ResourceStrings.GetString(-1865299104));
		this.GetSecondComponent().AppendDebugText(sb);
		sb.AppendLine(ResourceStrings.GetString(-1865299109));
		this.GetThirdComponent().AppendDebugText(sb);
	}
}
