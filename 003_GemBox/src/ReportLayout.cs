/// <summary>
/// Builds content as a bih, sets its bhr from edo().gdl() and an atr built from target.kif(), then
/// hands it to edr.
/// </summary>
internal sealed class ReportLayout : jc<sl, bih, ade> {

	public ReportLayout() {
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override blr CreateOptions() {
		blr options = new blr();
		// True gdl() selects bhr 1, false selects 2, the same choice BuildContent makes.
		options.qoa((bhr)(edo().gdl() ? 1 : 2));
		return options;
	}

	public override void BuildContent(amk target, ade context) {
		bih content = new bih(edo());
		content.nmt().qoa((bhr)(edo().gdl() ? 1 : 2));
		content.nmt().qoa((amk)new atr(target.kif(), target.kif(), (iw)0, (iw)0));
		edr(content);
	}

	public override void Teardown() {
	}
}
