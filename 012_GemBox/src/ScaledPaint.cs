/// <summary>
/// Pairs a DrawableElement with a float factor. Draw multiplies the factor by sizeMultiplier before
/// passing it to the element, and returns a default MatchHeader when the element is null. PaintTo
/// calls the element without a null check.
/// </summary>
internal readonly struct ScaledPaint {
	readonly float value;
	readonly DrawableElement unit;

	internal ScaledPaint(DrawableElement measurementUnit, float value) =>
		(this.unit, this.value) = (measurementUnit, value);

	public DrawableElement GetBrush() => this.unit;

	public MatchHeader Draw(Canvas resolution, System.Numerics.Vector2 zeroPosition, float sizeMultiplier) =>
		this.GetBrush()?.srj(resolution, zeroPosition, this.value * sizeMultiplier) ?? default(MatchHeader);

	internal void PaintTo(Canvas2 into, System.Numerics.Vector2 offset, System.Numerics.Vector2 size, Canvas resolution, Context fitting) => this.GetBrush().__nb886cd4dae8e4f3a7659b058(into, offset, size, resolution, fitting);
}
