/*
 * Abstract holder for a PdfObjectType2 source, two PdfRequirement values and a count, all fixed at
 * construction. Describe formats the count through MessageFormatter and passes IsReversed, which
 * is false here and which subclasses can override.
 */
using System.Diagnostics;

internal abstract class PairedPointsBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int count;
	private readonly PdfObjectType2 source;
	private readonly PdfRequirement first;
	private readonly PdfRequirement second;

	protected PairedPointsBase(PdfObjectType2 source, PdfRequirement first, PdfRequirement second, int count)
	{
		this.source = source;
		this.first = first;
		this.second = second;
		this.count = count;
	}

	public PdfObjectType2 GetSource()
	{
		return source;
	}

	public PdfRequirement GetFirst()
	{
		return first;
	}

	public PdfRequirement GetSecond()
	{
		return second;
	}

	protected virtual bool IsReversed()
	{
		return false;
	}

	public string Describe()
	{
		return MessageFormatter.DescribeCount(count, IsReversed());
	}
}
