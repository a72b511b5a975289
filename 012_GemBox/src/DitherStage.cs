/*
 * Dither stage that sizes an error table from factory settings and runs an aqp converter over each
 * command list with that table.
 */
#nullable disable

internal sealed partial class DitherStage<T> : QuantizerBase<T> where T : unmanaged, IElement<T> {
	public DitherStage(RenderContext source, dum factory, BufferDescriptor<T> pixels, Placement depth) : base(source, pixels, depth) {
		// The order is always odd: 2 from ajbo() gives 5.
		var order = factory.ajbo() * 2 + 1;

		advd = cdw.xwq(order, factory.ajbn());
	}

	public float[] GetErrorTable() => advd;

	protected override void ApplyStage(CommandList<T> commands) {
		using var pixelConverter = new aqp<T>(Context, GetErrorTable(), false, PixelSource, GetContext());
		pixelConverter.adig(commands);
	}
}
