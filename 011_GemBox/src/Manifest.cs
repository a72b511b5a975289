/// <summary>
/// Holds twelve sub-records and reads or writes them in one fixed order. ReadContent and
/// WriteContent must keep that order in step, because each component is taken from the stream right
/// after the previous one. Footnotes and Extras are optional: they are read with ReadIfMatch and
/// skipped on write when null. The other ten go through CompositeBase.Read and WriteContent.
/// CreateDefault fills every slot, while a manifest from the bare constructor has all fields null.
/// </summary>
internal sealed class Manifest : CompositeBase<Manifest> {
	private EnumRecord header;
	private Footer footnotes;
	private Profile profile;
	private FlagsRecord options;
	private CodePageRecord layout;
	private Theme theme;
	private Palette palette;
	private SignatureRecord margins;
	private Footnote footnote;
	private CounterRecord bindings;
	private Stylesheet stylesheet;
	private LocalizedNameRecord extras;

	/// <summary>
	/// Leaves every component null. WriteContent then throws at GetHeader() unless the ten required
	/// parts are set first.
	/// </summary>
	public Manifest() {
	}

	public EnumRecord GetHeader() {
		return header;
	}

	public void SetHeader(EnumRecord value) {
		header = value;
	}

	public Footer Footnotes {
		get {
			return footnotes;
		}
		set {
			footnotes = value;
		}
	}

	public Profile GetProfile() {
		return profile;
	}

	public void SetProfile(Profile value) {
		profile = value;
	}

	public FlagsRecord GetOptions() {
		return options;
	}

	public void SetOptions(FlagsRecord value) {
		options = value;
	}

	public CodePageRecord GetLayout() {
		return layout;
	}

	public void SetLayout(CodePageRecord value) {
		layout = value;
	}

	public Theme GetTheme() {
		return theme;
	}

	public void SetTheme(Theme value) {
		theme = value;
	}

	public Palette GetPalette() {
		return palette;
	}

	public void SetPalette(Palette value) {
		palette = value;
	}

	public SignatureRecord GetMargins() {
		return margins;
	}

	public void SetMargins(SignatureRecord value) {
		margins = value;
	}

	public Footnote GetFootnote() {
		return footnote;
	}

	public void SetFootnote(Footnote value) {
		footnote = value;
	}

	public CounterRecord GetBindings() {
		return bindings;
	}

	public void SetBindings(CounterRecord value) {
		bindings = value;
	}

	public Stylesheet GetStylesheet() {
		return stylesheet;
	}

	public void SetStylesheet(Stylesheet value) {
		stylesheet = value;
	}

	public LocalizedNameRecord Extras {
		get {
			return extras;
		}
		set {
			extras = value;
		}
	}

	/// <summary>
	/// Fills both optional records as well, so a default manifest writes all twelve parts.
	/// </summary>
	public static Manifest CreateDefault() {
		Manifest manifest = new Manifest();
		manifest.SetHeader(EnumRecord.Create());
		manifest.Footnotes = Footer.Create();
		manifest.SetProfile(Profile.Create());
		manifest.SetOptions(FlagsRecord.Create());
		manifest.SetLayout(CodePageRecord.Create());
		manifest.SetTheme(Theme.Create());
		manifest.SetPalette(Palette.Create());
		manifest.SetMargins(SignatureRecord.Create());
		manifest.SetFootnote(Footnote.Create());
		manifest.SetBindings(CounterRecord.Create());
		manifest.SetStylesheet(Stylesheet.Create());
		manifest.Extras = LocalizedNameRecord.Create();
		return manifest;
	}

	public override void ReadContent(DataReader reader) {
		SetHeader(CompositeBase<EnumRecord>.Read(reader));
		// The optional record is read with ReadIfMatch rather than Read, which matches the
		// null-conditional Serialize in WriteContent.
		Footnotes = RecordBase<Footer>.ReadIfMatch(reader);
		SetProfile(CompositeBase<Profile>.Read(reader));
		SetOptions(CompositeBase<FlagsRecord>.Read(reader));
		SetLayout(CompositeBase<CodePageRecord>.Read(reader));
		SetTheme(CompositeBase<Theme>.Read(reader));
		SetPalette(CompositeBase<Palette>.Read(reader));
		SetMargins(CompositeBase<SignatureRecord>.Read(reader));
		SetFootnote(CompositeBase<Footnote>.Read(reader));
		SetBindings(CompositeBase<CounterRecord>.Read(reader));
		SetStylesheet(CompositeBase<Stylesheet>.Read(reader));
		Extras = RecordBase<LocalizedNameRecord>.ReadIfMatch(reader);
	}

	public override void WriteContent(DataWriter writer) {
		// Required components are written with WriteContent, mirroring CompositeBase<T>.Read on
		// the read side. Changing the order in either method breaks round trips.
		GetHeader().WriteContent(writer);
		// A null optional record is skipped and nothing is written for it.
		Footnotes?.Serialize(writer);
		GetProfile().WriteContent(writer);
		GetOptions().WriteContent(writer);
		GetLayout().WriteContent(writer);
		GetTheme().WriteContent(writer);
		GetPalette().WriteContent(writer);
		GetMargins().WriteContent(writer);
		GetFootnote().WriteContent(writer);
		GetBindings().WriteContent(writer);
		GetStylesheet().WriteContent(writer);
		Extras?.Serialize(writer);
	}
}
