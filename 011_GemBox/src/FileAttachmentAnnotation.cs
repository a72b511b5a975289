/*
 * Wraps a PDF annotation dictionary as a file attachment annotation, read and written through two
 * keys: a required file specification that may be a string or a dictionary, and an optional icon
 * name. The static constructor builds those keys and registers a factory, so existing dictionaries
 * can be wrapped in this type. Create instead builds a new dictionary and stamps its subtype and
 * bounds. The file name goes through the base name accessors, and the file specification through a
 * FileSpecElement created on first use.
 */
using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Represents a file attachment annotation.
/// </summary>
internal sealed class FileAttachmentAnnotation : FormFieldBase
{
	private static readonly VersionedName fileSpecKey;
	private static readonly VersionedName iconKey;

	private FileSpecElement fileSpecElement;

	static FileAttachmentAnnotation()
	{
		fileSpecKey = new VersionedName(StringTable.GetString(-1060955553), PdfObjectType.String | PdfObjectType.Dictionary, 414, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
		iconKey = new VersionedName(StringTable.GetString(-1060955568), PdfObjectType.Name, 414, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
		ObjectSource.Register(PdfObjectFactory.ForDictionary<FileAttachmentAnnotation>(Factory.Instance.Create));
	}

	private FileAttachmentAnnotation(PdfDictionary dictionary) : base(dictionary)
	{
	}

	internal static FileAttachmentAnnotation Create(BoundingBox3 bounds)
	{
		FileAttachmentAnnotation annotation = new FileAttachmentAnnotation(PdfDictionary.CreateNew());
		annotation.InitializeFrom(bounds);
		return annotation;
	}

	private protected override void InitializeFrom(BoundingBox3 bounds)
	{
		SetSubtype(AnnotationFlags.FileAttachment);
		SetBounds(bounds);
	}

	public override AnnotationFlags GetAnnotationType() => AnnotationFlags.FileAttachment;

	public FileSpecElement GetFileSpec()
	{
		// Created on the first call and reused afterwards.
		return fileSpecElement ??= new FileSpecElement(this);
	}

	private protected override ShapeElementBase GetFileSpecInternal() => GetFileSpec();

	/// <summary>
	/// Gets the name of file.
	/// </summary>
	public string GetFileName()
	{
		return GetNameCore();
	}

	/// <summary>
	/// Sets the name of file.
	/// </summary>
	/// <param name="fileName">The name of file.</param>
	public void SetFileName(string fileName)
	{
		SetNameCore(fileName);
	}

	internal FileSpecification FileSpec
	{
		[param: DisallowNull]
		set => Dictionary.SetValue(fileSpecKey, value.GetNullResult().Clone(false));
	}

	/// <summary>
	/// Returns the object it created. The stored entry is whatever the FileSpec setter derives from
	/// it.
	/// </summary>
	public FileSpecification CreateFileSpec(string fileName)
	{
		FileSpecification fileSpec = FileSpecification.Create(fileName);
		FileSpec = fileSpec;
		return fileSpec;
	}

	public string GetFileSpecString()
	{
		// ToFileName receives the raw entry, which the key allows to be either a string or a
		// dictionary.
		return FileSpecification.ToFileName(Dictionary.GetValue(fileSpecKey));
	}

	public void SetFileSpecString(string fileSpec)
	{
		// Empty strings are rejected as well as null, both with ArgumentNullException.
		if (string.IsNullOrEmpty(fileSpec))
		{
			throw new ArgumentNullException(StringTable.GetString(-1060955221), StringTable.GetString(-1060905054));
		}

		Dictionary.SetValue(fileSpecKey, PdfString.Create(fileSpec));
	}

	internal void SetIcon(AnnotationIcon2 icon)
	{
		// The Attachment icon is written as null rather than as a name. Every other icon is mapped
		// through EnumMapper.ToInvCode.
		Dictionary.SetValue(iconKey, icon != AnnotationIcon2.Attachment ? EnumMapper.ToInvCode<AnnotationIcon2>(icon) : null);
	}

	internal override AnnotationBase CreateAnnotationFrom(BoundingBox3 bounds) => Create(bounds);

	internal override void ApplyFrom(AnnotationBase source)
	{
		base.ApplyFrom(source);
		// The source must be a FileAttachmentAnnotation, or the cast throws InvalidCastException.
		ApplyFrom((FileAttachmentAnnotation)source);
	}

	[Serializable]
	private sealed class Factory
	{
		internal static readonly Factory Instance;

		static Factory()
		{
			Instance = new Factory();
		}

		internal FileAttachmentAnnotation Create(PdfDictionary dictionary)
		{
			return new FileAttachmentAnnotation(dictionary);
		}
	}
}
