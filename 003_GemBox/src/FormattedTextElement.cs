/// <summary>
/// Builds the content of a PDF entry from an optional colour and an optional format string found in
/// the owner's dictionary. Render returns early through cjlg when neither is present. Otherwise it
/// first fits the formatted text: it scales it to the entry size, widens three values on the owner
/// so the text fits, then re-reads the size and recomputes the location. It then draws the colour
/// path, the formatted text, or both into a new page's annotation graphics and passes the page to
/// cjkr.
/// </summary>
internal sealed class FormattedTextElement : CacheEntry {

	private static readonly PdfName FormatName;

	private readonly jdk _owner;

	/// <summary>
	/// The base receives the dictionary taken from flags; flags itself is kept as the owner for
	/// later lookups.
	/// </summary>
	internal FormattedTextElement(jdk flags) : base(flags.__nb4b082ff8199f92e98f18009()) {
		_owner = flags;
	}

	static FormattedTextElement() {
		FormatName = PdfName.buvp(StringTable.GetLabel(-535600614));
	}

	public ColorValue2? GetStyle() {
		return cjhr();
	}

	public void SetStyle(ColorValue2? value) {
		cjhs(value);
	}

	public double GetLineWidth() {
		return cjhx();
	}

	public void SetLineWidth(double value) {
		// The value is pushed through two setters, cjhy and cjhw, so both stay in step.
		cjhy(value);
		cjhw(value);
	}

	private protected override void Render() {

		var color = GetStyle();
		var bgAlpha = GetLineWidth();
		var size = cjkx(jdk.bzbf, true);
		var hasFormatString = FormatName.Equals((object)_owner.__nb4b082ff8199f92e98f18009().aray(jdk.bzbg));

		// With no colour and no matching entry, cjlg runs and no content is built.
		if (color == null && !hasFormatString) {
			cjlg();
			return;
		}

		ash? fmt = null;

		ColorValue location = default(ColorValue);

		try {

			if (hasFormatString) {

				fmt = new ash();
				fmt.wqz(new PackageRelationship(StringTable.GetLabel(-535786576)));
				fmt.wrp(color ?? asz.wut);

				if (bgAlpha != 1)
					fmt.wrn(bgAlpha);

				fmt.wsh(StringTable.GetLabel(-535455997));
				double emSize = fmt.wsb();
				fmt.wsk();
				// Scales wra by the smaller of xiy and xiz over the em size; e.g. a minimum of 20
				// with emSize 10 doubles it.
				fmt.wrb(fmt.wra() * (System.Math.Min(size.xiy(), size.xiz()) / emSize));
				fmt.wsh(StringTable.GetLabel(-535455997));

				// Location is (xiu + 1.5 × xiy, xiv + 0.5 × xiz − wsb).
				location = new ColorValue(size.xiu() + size.xiy() * 1.5, size.xiv() + size.xiz() * 0.5 - fmt.wsb());

				cjks();

				var pa = _owner.bzbp();

				// Each value on the owner is only raised, never lowered, to leave room for the
				// text; after aggq applies them the size is read again and the location
				// recomputed.
				pa.arlr = System.Math.Max(pa.arlr, size.xio - location.bglo());
				pa.arls = System.Math.Max(pa.arls, location.bgln() + fmt.wsa() - size.xiw());
				pa.arlt = System.Math.Max(pa.arlt, location.bglo() + fmt.wsb() - size.xix());

				_owner.aggq(jdk.bzbf, pa, true);

				size = cjkx(jdk.bzbf, true);

				location = new ColorValue(size.xiu() + size.xiy() * 1.5, size.xiv() + size.xiz() * 0.5 - fmt.wsb());

				cjkt(false);
			}

			var entryState = new PdfPage(demo, _owner.bven().Size());
			var graphics = entryState.Annotations;

			graphics.BeginRebuild();

			if (color != null) {

				var path = new kkc(new ColorValue(size.xin, size.xio), true);

				// centerX and centerY are the midpoints, and the two segments below are drawn from
				// them.
				double centerX = size.xin + size.xip / 2, centerY = size.xio + size.xiq / 2;

				var c = new ColorValue(centerX, size.xio);
				var m = new ColorValue(centerX, centerY);

				path.cgne().adke(c, m, new ColorValue(centerX, size.xix()));
				path.cgne().adke(m, c, new ColorValue(size.xiw(), size.xio));

				var color1 = graphics.dacj().cyqh(new System.Collections.Generic.List<kkc>(1) { path }, igf.Fill);

				color1.__n9ecded48024502ab0542eaed(color.GetValueOrDefault());

				// Alpha is set only when it differs from 1.
				if (bgAlpha != 1)
					color1.__nb9a44837e46ebaa05d86ff03(bgAlpha);
			}

			if (hasFormatString)
				graphics.dact(fmt, location);

			graphics.EndRebuild(false, false);
			cjkr(entryState);
		}
		finally {
			// fmt is disposed even if building fails; it stays null when no format string was
			// found.
			fmt?.Dispose();
		}
	}
}
