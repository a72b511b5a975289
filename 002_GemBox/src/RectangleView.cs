/// \ingroup csharp
sealed class RectangleView
{
	readonly PreciseRect rect;
	/// <summary>
	/// Each measure is derived from the wrapped PreciseRect on every call, and nothing is cached.
	/// </summary>
	public RectangleView(PreciseRect rect) { this.rect = rect; }

	public double Left() => this.rect.GetLeft();
	public double Top() => this.rect.GetTop();
	public double Right() => this.rect.GetRight();
	public double Bottom() => this.rect.GetBottom();
	public double Width() => this.rect.GetWidth();
	public double Height() => this.rect.GetHeight();
	public double HalfWidth() => this.Width() / 2;
	public double HalfHeight() => this.Height() / 2;
	/// <summary>
	/// Left 10 and Width 4 give HalfWidth 2 and CenterX 12.
	/// </summary>
	public double CenterX() => this.Left() + this.HalfWidth();
	public double CenterY() => this.Top() + this.HalfHeight();
	public double MinSize() => System.Math.Min(this.Width(), this.Height());
}
