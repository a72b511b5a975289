/// <summary>
/// Layout area whose frame is the given width widened by leading and trailing margins, with an
/// extent exactly that width and a lazily created entry list. The AnchorCollection members forward
/// to hcy helpers, and the cym members read and replace the frame and extent.
/// </summary>
internal sealed class GeometryNode : AnchorCollection, cym {
	private Bounds frame;
	private Bounds extent;
	private System.Collections.Generic.List<AnchorEntry> entries;
	private AnchorCollection parentNode;
	public GeometryNode(double width, double leading, double trailing) {
		// The frame's first value is -leading and its third is width + leading + trailing; width
		// 100, leading 5 and trailing 10 give -5 and 115. A width of double.MaxValue is kept as
		// is, with no margins added.
		frame = new Bounds(-leading, 0d, width != double.MaxValue ? width + leading + trailing : width, 0d);
		extent = new Bounds(new SizeD(width, 0d));
	}
	public AnchorCollection GetParentNode() => parentNode;
	public void SetParentNode(AnchorCollection value) {
		parentNode = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool HasSegments() => entries?.Count > 0;
	System.Collections.Generic.List<AnchorEntry> AnchorCollection.__nac035a59533fdeaa2cf85e78() {
		if (entries == null) {
			entries = new System.Collections.Generic.List<AnchorEntry>();
		}
		return entries;
	}
	Bounds AnchorCollection.__ndd8ed0146e3342e3d8dd72cb(in Bounds area, double value) => hcy.boeh(this, in area, value);
	bool AnchorCollection.__n975f33133f12d3b25b5a1429(in Bounds area, bool flag, out double? limit, out bool changed, out Bounds result) => hcy.boei(this, area, flag, out limit, out changed, out result);
	bool AnchorCollection.__nac5a1360c15cdef6d047631e(in Bounds area, bool flag, out double? limit, out bool changed, out Bounds result) => hcy.boej(this, in area, flag, out limit, out changed, out result);
	Bounds cym.__nc1821d03a6690a58f7e8f0db() => frame;
	void cym.__ncbd0ec3f6444cbb129135977(Bounds value) {
		frame = value;
	}
	Bounds cym.__nc74d23c4a6b2a38d547a7be0() => extent;
	void cym.__n86ef76797a4dd89fbce04ce5(Bounds value) {
		extent = value;
	}
	double cym.__n932a1317a5bffa25abbfb2d2() => extent.baii();
	double cym.__ndef5bb5ae2ee7ac0df323374() => extent.bahy();
	bool cym.__ndf616d9e88da653f5eb3e558(AnchorEntry entry) => entry.ajeo() && !entry.ajee().arbb().biua();
	Bounds cym.__nfa61412dd4dfec3d588c4263(AnchorEntry entry) => new Bounds(frame.bahu(), extent.bahw(), frame.bahy(), double.MaxValue);
	/// <summary>
	/// With no parent set, the node returns itself.
	/// </summary>
	cym cym.__nbad0bb54eaec74690d813828() => GetParentNode() ?? this;
}
