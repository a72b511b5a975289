/// <summary>
/// Pairs a Point3D with a TriangleVertices as a composite key whose equality and hash use both
/// parts, while subclasses supply conversion to and from pixels.
/// </summary>
internal abstract class CacheKey
{
	private readonly Point3D first;

	private readonly TriangleVertices second;

	protected CacheKey(Point3D first, TriangleVertices second)
	{
		this.first = first;
		this.second = second;
	}

	public Point3D GetFirstKey()
	{
		return first;
	}

	public TriangleVertices GetSecondKey()
	{
		return second;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (this == obj)
		{
			return true;
		}
		// Any CacheKey subclass matches here, so keys of different derived types with equal parts
		// are equal; the second part is compared only if the first matches.
		if (obj is CacheKey other)
		{
			if (GetFirstKey().Equals(other.GetFirstKey()))
			{
				return GetSecondKey().Equals(other.GetSecondKey());
			}
			return false;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(GetFirstKey(), GetSecondKey());
	}

	public abstract float ConvertToPixels(float value);

	public abstract float ConvertFromPixels(float value);
}
