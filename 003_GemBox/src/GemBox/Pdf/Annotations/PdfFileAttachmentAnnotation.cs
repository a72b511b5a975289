/*
 * Models a file-attachment annotation stored in a PDF dictionary. The FS entry holds either a
 * plain path string or a file specification dictionary, and the Name entry selects the icon, with
 * Attachment as the default when the entry is absent. Instances come from Create, which builds a
 * fresh dictionary and sets type and bounds, or from the factory registered in the static
 * constructor, which wraps existing dictionaries. The appearance object is built lazily and reads
 * the icon from Name. Cloning copies description, file and icon entry after the base members.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;
using DebuggerDisplayAttribute = System.Diagnostics.DebuggerDisplayAttribute;

[DebuggerDisplay("{" + nameof(Contents) + "}")]
internal sealed class PdfFileAttachmentAnnotation : PdfMarkupAnnotation
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo FSEntryInfo = new PdfDictionaryEntryInfo(
		"FS", PdfValueTypes.String | PdfValueTypes.Dictionary, 414, PdfVersion.PDF_1_0, PdfValueOptions.Required
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo NameEntryInfo = new PdfDictionaryEntryInfo(
		"Name", PdfValueTypes.Name, 414, PdfVersion.PDF_1_0, PdfValueOptions.Optional
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfFileAttachmentAppearance? appearance;

	internal static PdfFileAttachmentAnnotation Create(PdfRectangle bounds)
	{
		var annotation = new PdfFileAttachmentAnnotation(PdfDictionary.Create());
		annotation.Initialize(bounds);
		return annotation;
	}

	static PdfFileAttachmentAnnotation()
	{
		// Registers a factory so that dictionaries read from a document can be wrapped as this
		// annotation type.
		PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfFileAttachmentAnnotation(dictionary)));
	}

	private PdfFileAttachmentAnnotation(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	private protected override void Initialize(PdfRectangle bounds)
	{
		this.SetAnnotationType(PdfAnnotationType.FileAttachment);

		this.InitializeBounds(bounds);
	}

	public override PdfAnnotationType AnnotationType => PdfAnnotationType.FileAttachment;

	/// <summary>
	/// Built on first access and cached, so every call returns the same appearance bound to this
	/// annotation.
	/// </summary>
	public PdfFileAttachmentAppearance Appearance => this.appearance ??= new PdfFileAttachmentAppearance(this);

	private protected override PdfAppearance AppearanceCore => this.Appearance;

	public string? Description
	{
		get => this.Contents;
		set => this.Contents = value;
	}

	public PdfFileSpecification? File
	{
		// Returns null when FS is absent or holds a plain string rather than a dictionary; a
		// string path is read through FilePath instead.
		get => (this.dictionary[FSEntryInfo] as PdfDictionary)?.GetOrCreateAttachedObject<PdfFileSpecification>();
		[param: DisallowNull]
		internal set => this.dictionary[FSEntryInfo] = value!.Dictionary.AsSettable(false);
	}

	public PdfFileSpecification SetFile(string fileSpecificationName)
	{
		var result = PdfFileSpecification.Create(fileSpecificationName);
		this.File = result;
		return result;
	}

	public string? FilePath
	{
		get => PdfFileSpecification.GetFileSpecificationString(this.dictionary[FSEntryInfo]);
		// Writing a path replaces any file specification dictionary in FS with a plain string; a
		// null or empty value throws.
		set => this.dictionary[FSEntryInfo] = !string.IsNullOrEmpty(value)
			? PdfString.Create(value)
			: throw new ArgumentNullException(nameof(value), "Argument cannot be null or empty.");
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfFileAttachmentIcon Name
	{
		get => PdfEnum.GetEnum<PdfFileAttachmentIcon>(this.dictionary.GetValue<PdfName>(NameEntryInfo)) ?? PdfFileAttachmentIcon.Attachment;
		// Attachment is the default, so setting it removes the Name entry instead of writing it;
		// reading the missing entry yields Attachment again.
		set => this.dictionary[NameEntryInfo] = value != PdfFileAttachmentIcon.Attachment ? PdfEnum.GetName(value) : null;
	}

	internal override PdfAnnotation CreateClone(PdfRectangle bounds)
	{
		return Create(bounds);
	}

	internal override void CloneMembers(PdfAnnotation source)
	{
		base.CloneMembers(source);

		this.CloneMembers((PdfFileAttachmentAnnotation) source);
	}

	private void CloneMembers(PdfFileAttachmentAnnotation source)
	{
		this.Description = source.Description;

		var sourceFile = source.File;
		// A dictionary file specification is reused or cloned into this annotation's document;
		// otherwise the source path string is copied through FilePath.
		if (sourceFile != null)
			this.File = sourceFile.GetOrClone(this.Document);
		else
			this.FilePath = source.FilePath;

		// Copies the raw Name entry, so an absent entry stays absent rather than being written out
		// as the default.
		this.dictionary[NameEntryInfo] = source.dictionary[NameEntryInfo];
	}
}
