internal sealed partial class ContentWrapper : bvk {
	public ContentWrapper(bl content) {
		// Keeps the content as given; a null value is not rejected.
		ailw = content;
	}
}
