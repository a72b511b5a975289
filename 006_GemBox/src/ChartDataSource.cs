internal sealed partial class ChartDataSource : WrappedSource<bls> {
	public ChartDataSource(bls source) : base(source, new apy((edt)new bvn(new global::System.Collections.Generic.Dictionary<global::System.String,global::System.Double>()))) {
		// ahwh has to be created first, because the calls that follow copy further source values
		// onto it.
		ahwh = new bfv(GetSource().yae(), ahwk(GetSource().yag()));
		ahwh.whz(GetSource().yai());
		ahwh.whv(GetSource().yaq());
		ahwh.wht(GetSource().yao());
		ahwh.wik(GetSource().yas());
		ahwh.wig(GetSource().yau());
		global::System.Double verticalPadding = 0.042;
		global::System.Double horizontalPadding = 0.137;
		global::System.Double extraBottom = ahwj();
		// Every padding scales with yai(). With yai() = 100 the four values are 13.7, 4.2, 13.7
		// and 4.2 + ahwj(), so only the last one gets the extra amount.
		ahwh.wie(new ffj(horizontalPadding * GetSource().yai(), verticalPadding * GetSource().yai(), horizontalPadding * GetSource().yai(), verticalPadding * GetSource().yai() + extraBottom));
	}
}
