internal sealed partial class FrameLayoutBuilder : fvy<cpu>
{
	private readonly btc layout;

	public FrameLayoutBuilder(cpu source) : base(source, new fnz())
	{
		layout = new btc(bhrz().akmh(), awrm(bhrz().akmj()));
		layout.adsk(bhrz().akml());
		layout.adsg(bhrz().akmt());
		layout.adse(bhrz().akmr());
		layout.adsv(bhrz().akmv());
		layout.adsr(bhrz().akmx());

		double verticalRatio = 0.042;
		double horizontalRatio = 0.137;
		double extra = awrl();

		// The margins scale with akml. For akml 100 the four values are 13.7, 4.2, 13.7 and 4.2
		// plus extra; only the fourth value gets extra.
		layout.adsp(new gkf(
			horizontalRatio * bhrz().akml(),
			verticalRatio * bhrz().akml(),
			horizontalRatio * bhrz().akml(),
			verticalRatio * bhrz().akml() + extra));
	}
}
