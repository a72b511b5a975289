/// <summary>
/// Wraps a DocumentElementFactory and hands it back from GetTarget as a PathSegment3.
/// </summary>
internal sealed class ReferenceWrapper : IBorderItem
{
	private readonly DocumentElementFactory target;

	public ReferenceWrapper( DocumentElementFactory value )
	{
		target=value;
	}

	public override PathSegment3 GetTarget()
	{
		return target;
	}
}
