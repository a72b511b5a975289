/// <summary>
/// Thin helper over a Jp2Header; Create simply wraps the protected constructor.
/// </summary>
internal sealed class ItemReference2 : BinaryHelper
{
	protected internal ItemReference2(Jp2Header header)
		: base(header)
	{
	}

	public static ItemReference2 Create(Jp2Header header)
	{
		return new ItemReference2(header);
	}
}
