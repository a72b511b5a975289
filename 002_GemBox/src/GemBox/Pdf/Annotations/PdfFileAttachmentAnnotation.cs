using System;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

/// <summary>
/// Represents a file attachment annotation defined by the PDF 32000-1:2008 specification.
/// </summary>
/// <seealso cref="PdfAnnotationType.FileAttachment"/>
public sealed partial class PdfFileAttachmentAnnotation : PdfMarkupAnnotation
{
	/// <summary>
	/// The file entry is required. The FilePath setter rejects null or empty values with
	/// ArgumentNullException.
	/// </summary>
	internal static readonly PdfPropertyInfo FileName = new(PdfResourceStrings.GetString(1898168181), PdfObjectType.FileSpecification, 414, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

	internal static readonly PdfPropertyInfo IconName = new(PdfResourceStrings.GetString(1898283251), PdfObjectType.Name, 414, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

	static PdfFileAttachmentAnnotation()
	{
		// Registered once, before first use of the type, so dictionaries can be wrapped as file
		// attachment annotations.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfFileAttachmentAnnotation>(dictionary => new PdfFileAttachmentAnnotation(dictionary)));
	}

	private PdfFileAttachmentAppearance? _Appearance;

	/// <summary>
	/// Writes no entries. Type and bounds come from InitializeAnnotation or from an existing
	/// dictionary.
	/// </summary>
	private PdfFileAttachmentAnnotation(PdfDictionary dictionary) : base(dictionary)
	{
	}

	internal static PdfFileAttachmentAnnotation CreateWithRectangle(PdfRectangle bounds)
	{
		// Starts empty, and the type and bounds are written before returning. The required file
		// entry is still absent until File, SetFile or FilePath is set.
		var value = new PdfFileAttachmentAnnotation(PdfDictionary.Create());
		value.InitializeAnnotation(bounds);
		return value;
	}

	private protected override void InitializeAnnotation(PdfRectangle bounds)
	{
		SetAnnotationType(PdfAnnotationType.FileAttachment);
		SetBounds(bounds);
	}

	/// <inheritdoc/>
	public override PdfAnnotationType AnnotationType => PdfAnnotationType.FileAttachment;

	/// <inheritdoc cref="PdfFileAttachmentAppearance"/>
	public PdfFileAttachmentAppearance Appearance => _Appearance ??= new(this);

	/// <inheritdoc/>
	[System.Runtime.CompilerServices.SpecialName]
	private protected override PdfAppearance GetAppearance() => Appearance;

	/// <inheritdoc/>
	public string Description { get => GetContents(); set => SetContents(value); }

	/// <summary>
	/// Gets or sets the attached file specification.
	/// The value is required.
	/// </summary>
	public PdfFileSpecification File { get => GetFile(); [param: DisallowNull] internal set => NativeObject.SetEntry(FileName, value.GetDictionary().PackReference(false)); }

	/// <summary>
	/// Creates a file specification from a file path relative to the document storage and sets it as its value.
	/// </summary>
	/// <returns>Newly created file specification.</returns>
	/// <inheritdoc cref="PdfFileSpecification.CreateWithName(string)" path="/exception"/>
	public PdfFileSpecification SetFile(string fileSpecificationName)
	{
		var file = PdfFileSpecification.CreateWithName(fileSpecificationName);
		// The File setter is internal, so this is the public way to store a new specification. The
		// same instance is returned.
		File = file;
		return file;
	}

	/// <summary>
	/// Gets or sets the path to the attached file relative to the document storage.
	/// The value is required.
	/// </summary>
	/// <seealso cref="File"/>
	public string FilePath { get => PdfFileSpecification.GetPath(NativeObject.GetEntry(FileName)); set => NativeObject.SetEntry(FileName, !string.IsNullOrEmpty(value) ? PdfString.Create(value) : throw new ArgumentNullException(PdfResourceStrings.GetString(1898168174), PdfResourceStrings.GetString(1898153510))); }

	internal void SetIcon(PdfFileAttachmentIcon value)
	{
		// Attachment is written as null rather than as a name; every other icon is stored as its
		// PDF name.
		NativeObject.SetEntry(IconName, value != PdfFileAttachmentIcon.Attachment ? EnumHelper.ToPdfName(value) : null);
	}

	/// <inheritdoc/>
	internal override PdfAnnotation Create(PdfRectangle bounds) => CreateWithRectangle(bounds);

	/// <inheritdoc/>
	internal override void CopyContent(PdfAnnotation source)
	{
		base.CopyContent(source);
		// The base part is copied first. The cast throws InvalidCastException unless source is a
		// file attachment annotation.
		CopyContent((PdfFileAttachmentAnnotation)source);
	}
}
