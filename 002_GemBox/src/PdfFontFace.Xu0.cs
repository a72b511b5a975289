/*
 * Abstract base that keeps three protected integers and answers most of its virtual queries from
 * them or from constants. The width, offset and left/right margin getters return startIndex or
 * endIndex, the top margin returns count, and the rest return 0 or 1. Subclasses supply reset,
 * index tests, index conversion and the paired step operations through the abstract members.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class BoundedRangeBase : ArrayStorage, IDrawingMetrics
{
	/// <summary>
	/// Shared with subclasses; the base only reads these and never assigns them.
	/// </summary>
	protected internal int startIndex, endIndex, count;
	public abstract void Reset();
	public abstract bool HasIndex(int index);
	public abstract int ConvertIndex(int index);
	public abstract PixelFormat4 ApplyStep(PixelFormat4 format, int step);
	public abstract int GetMappedIndex(int index);
	public abstract PixelFormat4 ApplyInverseStep(PixelFormat4 format, int step);

	protected BoundedRangeBase()
	{
	}

	[SpecialName]
	public virtual int GetWidth()
	{
		return this.startIndex;
	}

	[SpecialName]
	public virtual int GetHeight()
	{
		return this.endIndex;
	}

	[SpecialName]
	public virtual int GetOffsetX()
	{
		return this.startIndex;
	}

	[SpecialName]
	public virtual int GetOffsetY()
	{
		return this.endIndex;
	}

	[SpecialName]
	public virtual int GetMarginLeft()
	{
		return this.startIndex;
	}

	[SpecialName]
	public virtual int GetMarginRight()
	{
		return this.endIndex;
	}

	[SpecialName]
	public virtual int GetMarginTop()
	{
		return this.count;
	}

	[SpecialName]
	public virtual int GetMarginBottom()
	{
		return 0;
	}

	[SpecialName]
	public virtual int GetSpacing()
	{
		return 0;
	}

	[SpecialName]
	public virtual int GetPadding()
	{
		return 0;
	}

	[SpecialName]
	public virtual int GetStride()
	{
		return 0;
	}

	[SpecialName]
	public virtual int GetCount()
	{
		return 0;
	}

	public virtual int GetValueAt(int index)
	{
		return 1;
	}

	public virtual int GetAlternateValueAt(int index)
	{
		return 1;
	}

	/// <summary>
	/// Any nonzero fontsource throws InvalidOperationException; otherwise startIndex is returned
	/// and glyphsOffset is not used.
	/// </summary>
	public virtual int SetRange(int fontsource, int glyphsOffset)
	{
		if (fontsource != 0)
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898367922));
		return this.startIndex;
	}

	/// <summary>
	/// Uses the same guard as SetRange but returns endIndex.
	/// </summary>
	public virtual int GetRange(int fontsource, int glyphsOffset)
	{
		if (fontsource != 0)
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898367922));
		return this.endIndex;
	}

	public virtual int ResolveIndex(int index)
	{
		return this.startIndex;
	}

	public virtual int GetOffsetFor(int index)
	{
		return this.endIndex;
	}

	/// <summary>
	/// Accepts only the pair (0, 0); any other pair throws ArgumentException, and nothing is stored
	/// either way.
	/// </summary>
	public virtual void SetValueAt(int fontsource, int glyphsOffset)
	{
		if (fontsource != 0 || glyphsOffset != 0)
			throw new ArgumentException();
	}

	/// <summary>
	/// Always throws, so callers on the base type cannot clear values.
	/// </summary>
	public virtual void ClearValues()
	{
		throw new ContentStateException();
	}

	/// <summary>
	/// Zeroes a supplied pair in place and returns that same object; only a null pair allocates a
	/// new (0, 0).
	/// </summary>
	public virtual CoordinatePair Transform(CoordinatePair pair)
	{
		if (pair != null)
		{
			pair.X = 0;
			pair.Y = 0;
			return pair;
		}

		return new CoordinatePair(0, 0);
	}

	public virtual int GetScaled(int index)
	{
		return 0;
	}

	public virtual int GetAlternateScaled(int index)
	{
		return 0;
	}

	/// <summary>
	/// Counterpart of Transform that writes (1, 1), mutating the caller's pair when one is given.
	/// </summary>
	public virtual CoordinatePair TransformBack(CoordinatePair pair)
	{
		if (pair != null)
		{
			pair.X = 1;
			pair.Y = 1;
			return pair;
		}

		return new CoordinatePair(1, 1);
	}

	public virtual int GetDefault()
	{
		return 1;
	}
}
