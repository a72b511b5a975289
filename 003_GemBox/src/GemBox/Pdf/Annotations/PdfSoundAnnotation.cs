/*
 * Wraps a sound annotation dictionary. It declares the Sound, Name and R entries, registers a
 * factory so existing dictionaries are wrapped as this type, and exposes the sound stream, icon
 * name and description. Create builds a new dictionary and sets the type and bounds, and the
 * appearance object is created on first use and then cached. Cloning copies the description, sound
 * and icon name; the sound stream is shared within one document and cloned across documents.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfSoundAnnotation : PdfMarkupAnnotation
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo SoundEntryInfo;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo NameEntryInfo;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo SoundREntryInfo;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfSoundAppearance appearance;

		internal static PdfSoundAnnotation Create(PdfRectangle bounds)
		{
			var annotation = new PdfSoundAnnotation(PdfDictionary.Create());
			annotation.Initialize(bounds);
			return annotation;
		}

		static PdfSoundAnnotation()
		{
			SoundEntryInfo = new PdfDictionaryEntryInfo(nameof(Sound), PdfValueTypes.Stream, 415,
				PdfVersion.PDF_1_0, PdfValueOptions.Required);
			NameEntryInfo = new PdfDictionaryEntryInfo(nameof(Name), PdfValueTypes.Name, 415,
				PdfVersion.PDF_1_0, PdfValueOptions.Optional);
			SoundREntryInfo = new PdfDictionaryEntryInfo("R", PdfValueTypes.Number, 514, PdfVersion.PDF_1_0,
				PdfValueOptions.Required);

			// Lets dictionaries read from a document be wrapped as this annotation type.
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfSoundAnnotation(dictionary)));
		}

		private PdfSoundAnnotation(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		private protected override void Initialize(PdfRectangle bounds)
		{
			SetAnnotationType(PdfAnnotationType.Sound);
			InitializeBounds(bounds);
		}

		public override PdfAnnotationType AnnotationType => PdfAnnotationType.Sound;

		public PdfSoundAppearance Appearance => appearance ?? (appearance = new PdfSoundAppearance(this));

		private protected override PdfAppearance AppearanceCore => Appearance;

		public string Description
		{
			get => Contents;
			set => Contents = value;
		}

		internal PdfStream Sound
		{
			get => (PdfStream) dictionary[SoundEntryInfo];
			// Stores the stream's IndirectParent, so assigning null clears the entry.
			set => dictionary[SoundEntryInfo] = value?.IndirectParent;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfSoundIcon Name
		{
			// When no icon value is found, the icon reads as Sound. Sound is stored by removing
			// the entry, so the default is never written.
			get => PdfEnum.GetEnum<PdfSoundIcon>(dictionary.GetValue<PdfName>(NameEntryInfo)) ?? PdfSoundIcon.Sound;
			set => dictionary[NameEntryInfo] = value == PdfSoundIcon.Sound ? null : PdfEnum.GetName(value);
		}

		internal override PdfAnnotation CreateClone(PdfRectangle bounds) =>
			Create(bounds);

		internal override void CloneMembers(PdfAnnotation source)
		{
			base.CloneMembers(source);
			CloneMembers((PdfSoundAnnotation) source);
		}

		private void CloneMembers(PdfSoundAnnotation source)
		{
			Description = source.Description;

			var sound = source.Sound;
			// Within one document the same stream is reused; across documents it goes through the
			// target document's clone context.
			Sound = Document == source.Document
				? (PdfStream) sound?.AsSettable(true)
				: (PdfStream) Document.cloneContext.GetOrClone(sound);

			// The raw Name entry is copied rather than the enum property, so the stored name
			// carries over unchanged.
			dictionary[NameEntryInfo] = source.dictionary[NameEntryInfo];
		}
	}
}
