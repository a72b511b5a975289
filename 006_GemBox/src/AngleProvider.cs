/// <summary>
/// Reports the scale inherited from its base node, unchanged, as an angle.
/// </summary>
internal sealed class AngleProvider : LayoutNode2 {
	public AngleProvider() : base(null) {
	}
	public double GetAngle() => GetScale();
}
