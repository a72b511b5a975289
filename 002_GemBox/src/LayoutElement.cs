/// <summary>
/// Abstract base holding one ContentCollection anchor, which SetAnchor stores and which GetAnchor,
/// the wrapped-collection override and AnchorContainer all return.
/// </summary>
internal abstract class LayoutElement : cnc<LayoutElement> {
	private ContentCollection anchor;

	private protected LayoutElement() { }

	public ContentCollection GetAnchor() {
		return anchor;
	}

	private protected sealed override WrappedCollection __ndd7e089cfed7d7b9d56bc646() {
		return anchor;
	}

	private protected sealed override TextRunSequence<LayoutElement> AnchorContainer => anchor;

	internal void SetAnchor(ContentCollection graphicsState) {
		anchor = graphicsState;
	}
}
