internal sealed partial class TextBoxSource : WrappedSource<bls> {
	public TextBoxSource(bls source) : base(source, new apy((edt)new bvn(new global::System.Collections.Generic.Dictionary<global::System.String,global::System.Double>()))) {
		pu shaper = new pu();
		// The layout from knb is wrapped into aoxi, which the calls below then adjust.
		fhi layout = shaper.knb(source.yae(), aoxj(source.yam()), false, false, default(pu.sl), -1);
		aoxi = new eik(layout);
		aoxi.atjl(4);
		// The value is scaled by yak(): yak() = 200 gives 2.85 * 200 / 100 = 5.7.
		aoxi.atjj(2.85 * source.yak() / 100);
		aoxi.atjp(source.yaq());
		aoxi.atjn(source.yao());
	}
}
