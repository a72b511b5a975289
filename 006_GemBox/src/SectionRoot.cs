internal sealed partial class SectionRoot : OwnedNode<SectionRoot> {
	public SectionRoot(chb root) {
		// A null root is replaced by a fresh chb, so alvm never receives null from this
		// constructor.
		alvm(root  ?? new chb());
	}

	[global::System.Serializable]
	private sealed partial class SectionRootMarker {
		static SectionRootMarker() {
			alvn = new SectionRoot.SectionRootMarker();
		}

		public SectionRootMarker() {
		}
	}
}
