/*
 * Wraps the interactive form dictionary reached from the document catalog and reads and writes its
 * entries through typed accessors keyed by PdfPropertyInfo. The Fields collection and the field
 * tree are created lazily over the same fields array. The form also records the one signature
 * field currently being signed, with its handler, and derives the signature flags from its fields
 * on request. It exports and imports field data as FDF or XFDF; for files, export picks the format
 * from the extension, while import always picks it by reading the start of the data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using GemBox;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

/// <summary>
/// Interactive form, provides a set of fields and global form-processing info.
/// </summary>
public sealed partial class PdfInteractiveForm : PdfObject, IFieldContainer
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfPropertyInfo NeedAppearancesKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898146583), PdfObjectType.Boolean, 439, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfPropertyInfo SigFlagsKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898146621), PdfObjectType.Number, 439, PdfVersion.PDF_1_3, PdfEntryRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfPropertyInfo DefaultResourcesKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898146604), PdfObjectType.Dictionary, 439, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfPropertyInfo DefaultAppearanceKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898153952), PdfObjectType.String, 439, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfPropertyInfo QuaddingKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898417273), PdfObjectType.Number, 439, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfPropertyInfo XfaKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898146597), PdfObjectType.ArrayOrStream, 439, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);

	/// <summary>
	/// Marked required; Initialize writes an empty array under it for a newly created form.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfPropertyInfo FieldsKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898149349), PdfObjectType.Array, 439, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfDocument document;

	/// <summary>
	/// Holder whose dictionary serves as both Source and Dictionary of this form.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfOutlineHolder container;

	/// <summary>
	/// Set and cleared together with the signature field in AssignSignatureField.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SignatureHandler signatureHandler;

	/// <summary>
	/// Created lazily by GetFieldTree over the array stored under FieldsKey.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FormFieldCollection fieldTree;

	/// <summary>
	/// Gets a collection of fields.
	/// </summary>
	public PdfFieldCollection Fields
	{
		get
		{
			if (fields == null)
			{
				fields = new PdfFieldCollection(this);
			}
			return fields;
		}
	}

	internal FormFieldCollection GetFieldTree()
	{
		if (fieldTree == null)
		{
			// The tree reads and writes the array stored under FieldsKey on this form, so changes
			// made through it land in the form dictionary.
			fieldTree = new FormFieldCollection(this, ObjectBackedArrayProperty.Create((PdfObject)this, FieldsKey));
		}
		return fieldTree;
	}

	/// <summary>
	/// Sets a flag specifying whether to construct appearance streams and appearance dictionaries for all widget annotations.
	/// </summary>
	public bool NeedAppearances
	{
		set
		{
			PdfObjectExtensions.SetDictionaryEntry(this, NeedAppearancesKey, GemBox.Pdf.Objects.PdfBoolean.FromBoolOrNull(value));
		}
	}

	internal void SetSigFlags(CrossRefFlags value)
	{
		// A zero flag value removes the entry instead of storing 0.
		PdfObjectExtensions.SetDictionaryEntry(this, SigFlagsKey, (int)value != 0 ? GemBox.Pdf.Objects.PdfInteger.Create((int)value) : null);
	}

	internal void SetDefaultResources(PdfContentValue value)
	{
		// The value's dictionary is stored in writable form; null removes the entry.
		PdfObjectExtensions.SetDictionaryEntry(this, DefaultResourcesKey, (value != null) ? value.GetDictionary().GetWritable(true) : null);
	}

	internal void SetFields(GemBox.Pdf.Objects.PdfArray value)
	{
		PdfObjectExtensions.SetDictionaryEntry(this, FieldsKey, value);
	}

	internal GemBox.Pdf.Objects.PdfString GetDefaultAppearance()
	{
		GemBox.Pdf.Objects.PdfDictionary dictionary = PdfObjectExtensions.GetOwnedDictionary(this);
		// Returns null both when the form owns no dictionary and when the entry is missing.
		return (GemBox.Pdf.Objects.PdfString)((dictionary != null) ? dictionary.GetEntry(DefaultAppearanceKey) : null);
	}

	internal void SetDefaultAppearance(GemBox.Pdf.Objects.PdfString value)
	{
		PdfObjectExtensions.SetDictionaryEntry(this, DefaultAppearanceKey, value);
	}

	internal void SetQuadding(int? value)
	{
		PdfObjectExtensions.SetDictionaryEntry(this, QuaddingKey, GemBox.Pdf.Objects.PdfInteger.CreateOrNull(value));
	}

	internal GemBox.Pdf.Objects.PdfBasicContainer GetXfa()
	{
		GemBox.Pdf.Objects.PdfDictionary dictionary = PdfObjectExtensions.GetOwnedDictionary(this);
		return (GemBox.Pdf.Objects.PdfBasicContainer)((dictionary != null) ? dictionary.GetEntry(XfaKey) : null);
	}

	internal void SetXfa(GemBox.Pdf.Objects.PdfBasicContainer value)
	{
		PdfObjectExtensions.SetDictionaryEntry(this, XfaKey, value);
	}

	/// <summary>
	/// Returning null marks the form as the root of the field hierarchy.
	/// </summary>
	PdfFormField IFieldContainer.GetParent()
	{
		return null;
	}

	PdfInteractiveForm IFieldContainer.GetInteractiveForm()
	{
		return this;
	}

	private void SetSignatureField(PdfSignatureField value)
	{
		signatureField = value;
	}

	internal PdfSignatureField GetSignatureField()
	{
		return signatureField;
	}

	private void SetSignatureHandler(SignatureHandler value)
	{
		signatureHandler = value;
	}

	internal SignatureHandler GetSignatureHandler()
	{
		return signatureHandler;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override PdfOutlineHolder Container => container;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override GemBox.Pdf.Objects.PdfBasicCollection Source => container.GetDictionary();

	internal PdfDocument GetDocument()
	{
		return document;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override GemBox.Pdf.Objects.PdfDictionary Dictionary => container.GetDictionary();

	/// <summary>
	/// The form dictionary is attached only when the catalog entry resolves to a dictionary.
	/// Otherwise the form owns no dictionary, and getters such as GetDefaultAppearance return null.
	/// </summary>
	internal PdfInteractiveForm(PdfDocument document, PdfOutlineHolder source)
	{
		this.document = document;
		container = source;
		GemBox.Pdf.Objects.PdfBasicObject formObject;
		if (document.GetCatalogDictionary().TryGetValue(PdfDocument.AcroFormKey.GetPdfName(), out formObject))
		{
			formObject = formObject.ResolveDirect();
			if (formObject.ObjectType == GemBox.Pdf.Objects.PdfBasicObjectType.Dictionary)
			{
				PdfObjectExtensions.AssignOwner(this, (GemBox.Pdf.Objects.PdfDictionary)formObject);
			}
		}
	}

	internal override void Initialize()
	{
		SetFields(GemBox.Pdf.Objects.PdfArray.Create());
	}

	/// <summary>
	/// Exports the data from the interactive form to a file.
	/// </summary>
	/// <param name="path">Name of the file.</param>
	public void ExportData(string path)
	{
		// The format is inferred from the file extension, so a path with no extension or an
		// unrecognized one throws.
		ExportData((Stream)null, path, GetDataFormat(path));
	}

	internal void ExportData2(string path, PdfFormDataFormat format)
	{
		ExportData((Stream)null, path, format);
	}

	/// <summary>
	/// Exports the data from the interactive form to the stream.
	/// </summary>
	/// <param name="stream">The stream to write the exported form data to.</param>
	/// <param name="format">The format in which to export the form data. Can be an <see cref="!:Pdf.Forms.PdfFormDataFormat.FDF" /> or <see cref="!:Pdf.Forms.PdfFormDataFormat.XFDF" />.</param>
	/// <exception cref="T:System.ArgumentNullException"><paramref name="stream" /> is null.</exception>
	/// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="format" /> is not a valid <see cref="T:GemBox.Pdf.Forms.PdfFormDataFormat" /> value.</exception>
	/// <exception cref="T:System.IO.IOException">An I/O error occurred.</exception>
	public void ExportData(Stream stream, PdfFormDataFormat format)
	{
		PdfArgumentChecks.ThrowIfNull(stream, PdfResourceStrings.ResolveString(1898439893));
		ExportData(stream, (string)null, format);
	}

	internal void ImportData(string path)
	{
		ImportData((Stream)null, path);
	}

	internal void ImportData(Stream stream)
	{
		PdfArgumentChecks.ThrowIfNull(stream, PdfResourceStrings.ResolveString(1898439893));
		ImportData(stream, (string)null);
	}

	/// <summary>
	/// With no stream, the file at path is opened and closed here; a caller's stream is left open.
	/// In both cases the format is detected from the content rather than from the extension.
	/// </summary>
	private void ImportData(Stream stream, string path)
	{
		if (stream == null)
		{
			PdfArgumentChecks.ThrowIfNull(path, PdfResourceStrings.ResolveString(1898438979));
			FileStream fileStream = File.OpenRead(path);
			stream = fileStream;
			using (fileStream)
			{
				FormDataHandler.Create(this, stream, GetDataFormat(stream)).Apply();
			}
		}
		else
		{
			FormDataHandler.Create(this, stream, GetDataFormat(stream)).Apply();
		}
	}

	/// <summary>
	/// Reads up to five characters, detecting any byte order mark, and matches one prefix for FDF
	/// and two for XFDF. The position is restored afterwards because the reader consumes and
	/// buffers bytes, so the stream must be seekable. The reader is left undisposed, which keeps
	/// the stream open. When nothing matches it throws, and the position is not restored.
	/// </summary>
	private static PdfFormDataFormat GetDataFormat(Stream stream)
	{
		long position = stream.Position;
		StreamReader reader = new StreamReader(stream, true);
		char[] array = new char[5];
		string text = new string(array, 0, reader.Read(array, 0, array.Length));
		PdfFormDataFormat result;
		if (text.StartsWith(PdfResourceStrings.ResolveString(1898146655), StringComparison.Ordinal))
		{
			result = PdfFormDataFormat.FDF;
		}
		else
		{
			if (!text.StartsWith(PdfResourceStrings.ResolveString(1898146643), StringComparison.Ordinal) && !text.StartsWith(PdfResourceStrings.ResolveString(1898146631), StringComparison.Ordinal))
			{
				throw new InvalidDataException(PdfResourceStrings.ResolveString(1898146683));
			}
			result = PdfFormDataFormat.XFDF;
		}
		stream.Position = position;
		return result;
	}

	/// <summary>
	/// Sets SignaturesExist when any field is a signature field. AppendOnly is added as soon as a
	/// signature field has a value and is not the field currently being signed. For example, a form
	/// whose only signature field is the one being signed gets SignaturesExist alone. The entry is
	/// written only when the result differs from the stored flags.
	/// </summary>
	internal void UpdateSigFlags()
	{
		CrossRefFlags flags = CrossRefFlags.None;
		foreach (PdfField field in Fields)
		{
			if (field.FieldType == PdfFieldType.Signature)
			{
				flags = CrossRefFlags.SignaturesExist;
				if (field.Value != null && (object)field != GetSignatureField())
				{
					flags |= CrossRefFlags.AppendOnly;
					break;
				}
			}
		}
		if (flags != GetSigFlags())
		{
			SetSigFlags(flags);
		}
	}

	/// <summary>
	/// Only one signature field may be pending at a time, so assigning a second one throws. Passing
	/// null clears both the field and its handler.
	/// </summary>
	internal void AssignSignatureField(PdfSignatureField signatureField, SignatureHandler appearanceGenerator)
	{
		if (signatureField != null)
		{
			if (GetSignatureField() != null)
			{
				throw new InvalidOperationException(PdfExceptionMessages.FormatReference(GetSignatureField().Name));
			}
			SetSignatureField(signatureField);
			SetSignatureHandler(appearanceGenerator);
		}
		else
		{
			SetSignatureField(null);
			SetSignatureHandler(null);
		}
	}

	/// <summary>
	/// The extension is compared in upper case, so lower-case and upper-case extensions give the
	/// same result. A missing extension and an unknown extension each throw an ArgumentException.
	/// </summary>
	private static PdfFormDataFormat GetDataFormat(string path)
	{
		string extension = Path.GetExtension(path);
		if (string.IsNullOrEmpty(extension))
		{
			throw new ArgumentException(PdfResourceStrings.ResolveString(1898146702), PdfResourceStrings.ResolveString(1898145901));
		}
		string upperExtension = extension.ToUpperInvariant();
		if (upperExtension == PdfResourceStrings.ResolveString(1898145888))
		{
			return PdfFormDataFormat.FDF;
		}
		if (upperExtension == PdfResourceStrings.ResolveString(1898145947))
		{
			return PdfFormDataFormat.XFDF;
		}
		throw new ArgumentException(PdfResourceStrings.ResolveString(1898145935), PdfResourceStrings.ResolveString(1898146126));
	}

	/// <summary>
	/// With no stream, File.Create opens the file at path, replacing any existing file, and closes
	/// it after the export. A caller's stream is written to and left open.
	/// </summary>
	private void ExportData(Stream stream, string path, PdfFormDataFormat format)
	{
		if (stream == null)
		{
			PdfArgumentChecks.ThrowIfNull(path, PdfResourceStrings.ResolveString(1898438979));
			FileStream fileStream = File.Create(path);
			stream = fileStream;
			using (fileStream)
			{
				FormDataExporter.Create(this, stream, format).Import();
			}
		}
		else
		{
			FormDataExporter.Create(this, stream, format).Import();
		}
	}
}
