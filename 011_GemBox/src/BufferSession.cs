internal sealed partial class BufferSession : ResourceBase, System.IDisposable {
	[System.Serializable]
	private sealed partial class TransparencyFiller<TPixel> where TPixel : unmanaged, IValueKey<TPixel> {
		/// <summary>
		/// Runs once per closed TPixel type and creates the shared instance in bpnu.
		/// </summary>
		static TransparencyFiller() {
			BufferSession.TransparencyFiller<TPixel>.bpnu = new BufferSession.TransparencyFiller<TPixel>();
		}

		public TransparencyFiller() {
		}

		/// <summary>
		/// Visits every pixel row by row; a pixel whose status azpx reads zero is overwritten with
		/// the fallback from DefaultPalette.bufd, and other pixels are left as they are.
		/// </summary>
		internal void FillTransparent(ImageFrame<TPixel> frame) {
			int x;
			int y;
			System.Span<TPixel> row;
			PixelStatus status = default(PixelStatus);
			PixelStatus fallback = (PixelStatus)DefaultPalette.bufd;
			for (y = 0; y < frame.bimp(); y++) {
				row = frame.bimq(y);
				for (x = 0; x < frame.bimo(); x++) {
					row[x].__n5d12f80408fbafaa551b0774(ref status);
					if (status.azpx == 0) {
						row[x].__nd1a60240afd5bad17a69a132(fallback);
					}
				}
			}
		}
	}
}
