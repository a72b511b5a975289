/// <summary>
/// Wraps a PDF dictionary holding a required function entry and an optional clip entry, each read
/// or written through a static ValueDescriptor. The static constructor builds both descriptors and
/// registers a factory, so the collection layer can create instances from a PdfDictionary2 even
/// though the constructor is private.
/// </summary>
internal sealed class ShadingDictionary : KeyValue {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor FunctionDescriptor;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor ClipDescriptor;

	static ShadingDictionary() {
		FunctionDescriptor = new ValueDescriptor(StringTable.GetLabel(-535447701), ObjectType.Function, 189, PdfVersion.PDF_1_0, PdfRequirement.Required, default(System.Nullable<PdfRequirement>));
		ClipDescriptor = new ValueDescriptor(StringTable.GetLabel(-535447911), ObjectType.Dictionary, 189, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		// Runs once, when the type is first touched, so registration happens before any
		// factory-made instance exists.
		ObjectCollectionBase.RegisterHelper(ControlFactories.shx<ShadingDictionary>(new System.Func<PdfDictionary2, ShadingDictionary>(Factory.Instance.Create)));
	}

	private ShadingDictionary(PdfDictionary2 dictionary) : base(dictionary) {
	}

	internal override void SetSubtype() {
		bsib(ShadingType.Shading);
	}

	private protected override bool CanBeIndirect {
		get { return true; }
	}

	public CellValue4 GetFunction() {
		return CellValue4.cfaj(bshz.aray(FunctionDescriptor));
	}

	public void SetFunction(CellValue4 val) {
		PdfDictionary2 dictionary = bshz;
		// The value is checked before anything is written, so a null function leaves the
		// dictionary unchanged.
		if (val == null) {
			throw new System.ArgumentNullException(StringTable.GetLabel(-535447932));
		}
		dictionary.araz(FunctionDescriptor, val.cfam(ddyc).__nb4b082ff8199f92e98f18009().arae().wxz());
	}

	internal void SetDictionaryValue(ClipShape clip) {
		// A null clip passes null to araz instead of throwing.
		bshz.araz(ClipDescriptor, clip != null ? clip.__nb4b082ff8199f92e98f18009().czfz(false) : null);
	}

	[System.Serializable]
	private sealed class Factory {
		/// <summary>
		/// Single shared instance whose Create method is the delegate registered by the static
		/// constructor.
		/// </summary>
		public static readonly Factory Instance = new Factory();

		public Factory() {
		}

		internal ShadingDictionary Create(PdfDictionary2 dictionary) {
			return new ShadingDictionary(dictionary);
		}
	}
}
