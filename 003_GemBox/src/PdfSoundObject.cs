/// <summary>
/// Wraps a PDF sound annotation dictionary. The static constructor defines descriptors for the
/// sound, encoding and number entries and registers a factory, so existing dictionaries can be
/// wrapped. Create builds a fresh dictionary, sets the Sound subtype and the rectangle. Sound data
/// and encoding are read and written through bveh. Copying takes the name and encoding as they are;
/// the sound reference is copied differently for the same document and for another one.
/// </summary>
internal sealed class PdfSoundObject : ceo {

	private static readonly ValueDescriptor SoundEntry;
	private static readonly ValueDescriptor EncodingEntry;
	private static readonly ValueDescriptor NumberEntry;

	private cdy _dictionary;

	static PdfSoundObject() {

		SoundEntry = new ValueDescriptor(StringTable.GetLabel(-535455742), PdfObjectType.Stream, 415, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
		EncodingEntry = new ValueDescriptor(StringTable.GetLabel(-535363481), PdfObjectType.Name, 415, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		NumberEntry = new ValueDescriptor(StringTable.GetLabel(-535603741), PdfObjectType.Number, 514, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

		// Registration runs once, inside the static constructor, before first use of the type.
		ObjectCollectionBase.RegisterHelper(ControlFactories.shx<PdfSoundObject>(dictionary => new PdfSoundObject(dictionary)));
	}

	private PdfSoundObject(PdfDictionary2 dictionary) : base(dictionary) { }

	internal static PdfSoundObject Create(BoundingRect2 filterData) {

		PdfSoundObject clone = new PdfSoundObject(PdfDictionary2.araa());

		clone.SetRectCore(filterData);

		return clone;
	}

	private protected override void SetRectCore(BoundingRect2 filterData) {

		SetSubtype(ValueType.Sound);

		SetRectRaw(filterData);
	}

	public override ValueType GetAnnotationType() {
		return ValueType.Sound;
	}

	public cdy GetDictionary() {
		// Created on first access and cached in _dictionary afterwards.
		return _dictionary ?? (_dictionary = new cdy(this));
	}

	private protected override CacheEntry GetStateCore() {
		return GetDictionary();
	}

	public string GetSoundName() {
		return GetName();
	}

	public void SetSoundName(string value) {
		SetName(value);
	}

	internal ExpressionBase GetSoundData() {
		return (ExpressionBase)bveh.aray(SoundEntry);
	}

	internal void SetSoundData(ExpressionBase value) {
		bveh.araz(SoundEntry, value.czez());
	}

	internal void SetSoundEncoding(AudioDeviceType audioFormat) {
		// AudioDeviceType.Sound stores null in the encoding entry; any other format stores its
		// converted value.
		bveh.araz(EncodingEntry, audioFormat != AudioDeviceType.Sound ? ColorConverter.aroc(audioFormat) : null);
	}

	internal override AnnotationBase CloneWithRect(BoundingRect2 filterData) {
		return Create(filterData);
	}

	internal override void __n82d0dec08079628665fdbb4a(AnnotationBase clone) {

		base.__n82d0dec08079628665fdbb4a(clone);

		// The base copies its part first; then the sound-specific entries are copied from the same
		// clone.
		CopyFrom((PdfSoundObject)clone);
	}

	private void CopyFrom(PdfSoundObject clone) {

		SetSoundName(clone.GetSoundName());

		var newSoundReference = clone.GetSoundData();

		// Within one document the reference is copied with czfz(true), and null stays null; across
		// documents it is passed to the target document's czvs.bwmq instead.
		if (ReferenceEquals(Document, clone.Document))
			SetSoundData((ExpressionBase)newSoundReference?.czfz(true));
		else
			SetSoundData((ExpressionBase)Document.czvs.bwmq((ICollectionItem)newSoundReference));

		// The encoding entry is copied as it is stored.
		bveh.araz(EncodingEntry, clone.bveh.aray(EncodingEntry));
	}
}
