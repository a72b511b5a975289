internal sealed partial class LayoutBuilder : fvy<cpu>
{
	private readonly jmt renderer;

	public LayoutBuilder(cpu source) : base(source, new fnz())
	{
		var fontFactory = new ewg();
		// The font is built from akmh and the awmj-converted akmp, with both flags false.
		gif font = fontFactory.bbaf(source.akmh(), awmj(source.akmp()), false, false, ewg.ezq.Default, -1);

		renderer = new jmt(font);
		renderer.chbq(4);
		// chbo gets 2.85 percent of akmn: akmn 200 gives 5.7.
		renderer.chbo(2.85 * source.akmn() / 100d);
		renderer.chbu(source.akmt());
		renderer.chbs(source.akmr());
	}
}
