/// <summary>
/// ShapeRenderer closed over ShapeSource; it only forwards the source to the base.
/// </summary>
internal sealed class ShapeStyleNode : ShapeRenderer<ShapeSource> {
	public ShapeStyleNode(ShapeSource source) : base(source) {
	}
}
