/*
 * A stream filter of unknown kind that cannot run in either direction. SupportsDirection returns
 * false for every operation, and Apply throws the exception built by NotSupportedFor. Its name is
 * the string form of its reference, and GetDocument returns the raw data dictionary.
 */
using System.IO;

#region Disable warnings

#pragma warning disable 1591 // Comment for missing XML comment.
#pragma warning disable 8618 // Comment for uninitialized property
#pragma warning disable 8632 // Comment for possible extra annotation

#endregion


internal sealed class UnsupportedStreamFilter : StreamFilter
{
	internal UnsupportedStreamFilter(FilterSettings2 settings, int imageIndex) : base(settings, imageIndex) { }

	public override FilterKind FilterType => FilterKind.Unknown;

	public string GetName()
	{
		return this.GetReference().ToString();
	}

	public PdfDictionary2 GetDocument()
	{
		return this.GetRawData();
	}

	internal override Stream Apply(FileAccessMode operation, Stream data, ExpressionBase environment)
	{
		throw this.NotSupportedFor(operation);
	}

	internal override bool SupportsDirection(FileAccessMode operation)
	{
		return false;
	}
}
