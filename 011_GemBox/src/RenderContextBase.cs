/*
 * Abstract base that leaves its whole IDeviceContext surface to subclasses. That surface is a set
 * of integer metrics, an emptiness check, two operations that each take three objects with index,
 * offset and count arguments, and a range test. It holds no state and has no behaviour of its own.
 */
using System.Runtime.CompilerServices;

abstract class RenderContextBase : IDeviceContext
{
	protected RenderContextBase()
	{
	}

	[SpecialName]
	public abstract int Leading();

	[SpecialName]
	public abstract int Ascent();

	[SpecialName]
	public abstract int Descent();

	[SpecialName]
	public abstract bool IsEmpty();

	[SpecialName]
	public abstract int Stride();

	[SpecialName]
	public abstract int Baseline();

	[SpecialName]
	public abstract int Offset();

	[SpecialName]
	public abstract int LineGap();

	[SpecialName]
	public abstract int Length();

	[SpecialName]
	public abstract int Kerning();

	[SpecialName]
	public abstract int Tracking();

	public abstract void CopyPixels(object first, int firstIndex, int firstOffset, int firstCount,
		object second, int secondIndex, int secondOffset, int secondCount, object third,
		int thirdIndex, int thirdCount);

	public abstract void __ndb77a4c5449b53f0ccec1851(object first, int firstIndex, int firstOffset, int firstCount,
		object second, int secondIndex, int secondOffset, int secondCount, object third,
		int thirdIndex, int thirdCount);

	public abstract bool IsWithin(int value, int min, int max);
}
