internal sealed partial class SectionBody : OwnedNode<SectionBody> {
	public SectionBody(fry body) {
		// A null body is replaced by a fresh fry, so afnb never receives null from this
		// constructor.
		afnb(body  ?? new fry());
	}

	[global::System.Serializable]
	private sealed partial class SectionBodyMarker {
		static SectionBodyMarker() {
			afnc = new SectionBody.SectionBodyMarker();
		}

		public SectionBodyMarker() {
		}
	}
}
