internal sealed partial class BoolStore<TPixel> : BufferBase<TPixel> where TPixel : unmanaged, IValueKey<TPixel> {
	/// <summary>
	/// The flag is stored exactly as given.
	/// </summary>
	public BoolStore(bool value) {
		bolu = value;
	}
}
