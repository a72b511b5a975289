/*
 * Base wrapper for external objects built over one PDF dictionary. Each instance sets itself as
 * that dictionary's State, and the dictionary serves as both Source and GetDictionary. Subclasses
 * supply size, transform, drawing, rendering and visual-content creation, which the
 * IContentDrawable members and Save forward to. Load reads from a path or stream into a given
 * document. Attach reuses the same stream or wraps a copy when the stream belongs to another
 * document. Save builds a temporary form content and writes it out as form or image content.
 */
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Objects;
#pragma warning disable CS1591

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Defines base PDF external object.
	/// </summary>
	public abstract partial class PdfExternalObject : PdfContentResource, IContentDrawable
	{
		/// <summary>
		/// The three object kinds listed: Image, Form and PS.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfObjectType[] supportedKinds =
		{
			PdfObjectType.Image,
			PdfObjectType.Form,
			PdfObjectType.PS
		};

		#region Static fields

		/// <summary>
		/// Descriptors for optional entries. Subtype and Subtype2 hold names from PDF 1.0, and
		/// Metadata holds a dictionary from PDF 1.5.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor subtypeEntry = new PdfEntryDescriptor("Subtype", PdfObjectType2.Name, 210, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor subtype2Entry = new PdfEntryDescriptor("Subtype2", PdfObjectType2.Name, 216, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor metadataEntry = new PdfEntryDescriptor("Metadata", PdfObjectType2.Dictionary, 216, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);

		#endregion

		/// <summary>
		/// Setting State links the dictionary back to this wrapper.
		/// </summary>
		private protected PdfExternalObject(PdfDictionary dictionary)
		{
			blxw = dictionary;
			blxw.State = this;
		}

		private protected abstract PdfVisualContentElement CreateVisualContent(PdfContent content, SaveOptions options);

		internal abstract PdfDocument Render(TextAppearance animatedGraphics, PdfMatrix initialGlobalMatrix, IPageContentProvider options);

		private protected abstract PdfSize GetSize();

		private protected abstract void ApplyTransform(ref PdfMatrix matrix);

		private protected abstract void DrawTo(PdfContentGroup group, in PdfMatrix matrix);

		internal sealed override GemBox.Pdf.Objects.PdfBasicCollection Source
			=> blxw;

		internal sealed override GemBox.Pdf.Objects.PdfDictionary GetDictionary()
			=> blxw;

		internal sealed override ColorValue3 GetResourceLink()
			=> base.GetResourceLink();

		/// <summary>
		/// After the link is stored, a link whose ayiq() is not null causes null to be written to
		/// the Subtype2 entry.
		/// </summary>
		internal sealed override void SetResourceLink(ColorValue3 value)
		{
			base.SetResourceLink(value);

			if (GetResourceLink().ayiq() is not null)
				SetSubtype2(null);
		}

		#region Static methods

		/// <summary>
		/// Loads an external graphics <see cref="PdfExternalObject"/> from the specified file path.
		/// </summary>
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		/// <exception cref="System.IO.PathTooLongException">Specified path exceeded the system-defined maximum length.</exception>
		public static PdfExternalObject Load(PdfDocument document, string path, LoadOptions options = null)
		{
			// Both arguments are null-checked. Given options, loading goes through
			// options.LoadExternalObject with the path and a true flag. Without options,
			// LoadOptions.bohp is used with no stream.
			Guard.ThrowIfNull(document, nameof(document));
			Guard.ThrowIfNull(path, nameof(path));

			if (options != null)
				return options.LoadExternalObject(document, path, null, null, true);
			else
				return LoadOptions.bohp(document, path, (System.IO.Stream)null);
		}

		/// <summary>
		/// Loads an external graphics <see cref="PdfExternalObject"/> from the specified stream.
		/// </summary>
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public static PdfExternalObject Load(PdfDocument document, System.IO.Stream stream, LoadOptions options = null)
		{
			// Same as the path overload, but passes the stream and a false flag.
			Guard.ThrowIfNull(document, nameof(document));
			Guard.ThrowIfNull(stream, nameof(stream));

			if (options != null)
				return options.LoadExternalObject(document, null, stream, null, false);
			else
				return LoadOptions.bohp(document, null, stream);
		}

		#endregion

		/// <summary>
		/// Reads the flag value with PdfObjectType.XObject as the default.
		/// </summary>
		internal sealed override PdfObjectType GetState2()
			=> this.GetFlagValue(false, PdfObjectType.XObject);

		internal sealed override void __n28bd4dca05f872c2869eefa6(PdfObjectType value)
			=> this.SetFlagValue(value, false, PdfObjectType.XObject);

		internal abstract string GetResourceName();

		private void SetSubtype2(PdfName subtype2)
			=> blxw.SetEntry(subtype2Entry, subtype2);

		#region Methods

		/// <summary>
		/// TryAttach works on the dictionary's stream and makes it indirect where possible first.
		/// When it returns true, the stream was copied into document and a new wrapper is built
		/// from the copy's dictionary. Otherwise this instance is returned.
		/// </summary>
		internal PdfExternalObject Attach(PdfDocument document)
		{
			if (PdfContentResource.TryAttach(blxw.AsStream(), document, checkReadonly: true, out var sourceContainer))
				return blxy(((PdfStream)sourceContainer).Dictionary);

			return this;
		}

		private protected sealed override PdfContentResource CloneForDocument(PdfDocument document)
			=> Attach(document);

		#endregion

		internal abstract override PdfObjectType GetFlags();

		internal abstract override void SetFlags(PdfObjectType value);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FlaggedObject Schema
			=> FlaggedObject.wvt(blxw.GetEntry(metadataEntry) as PdfDictionary);

		#region Fields

		/// <summary>
		/// Created on first access to AssociatedFiles and reused afterwards.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfAssociatedFileCollection associatedFiles;

		#endregion

		/// <summary>
		/// Gets the file associated with this external object, or <see langword="null"/> if the file is not associated.
		/// </summary>
		public PdfAssociatedFileCollection AssociatedFiles
			=> associatedFiles ??= new PdfAssociatedFileCollection((PdfObject)this);

		#region Save methods

		/// <summary>
		/// Saves this external object to a file.
		/// </summary>
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		/// <exception cref="System.IO.PathTooLongException">Specified path exceeded the system-defined maximum length.</exception>
		public void Save(string path, SaveOptions options = null)
		{
			// Missing options are derived from the path by SaveOptions.FromFilePath. It starts
			// from the document's save options, or PdfSaveOptions.Default when there is no
			// document.
			Guard.ThrowIfNull(path, nameof(path));

			if (options is null)
				options = SaveOptions.FromFilePath(Document?.SaveOptions ?? PdfSaveOptions.Default, path);

			// Form content is saved with the options as given. Image content needs options
			// castable to ImageSaveOptions. Any other result writes nothing.
			switch (CreateContent(options))
			{
				case PdfFormContent formContent:
					formContent.Save(path, options);
					break;

				case PdfImageContent imageContent:
					imageContent.Save(path, (ImageSaveOptions)options);
					break;
			}
		}

		/// <summary>
		/// Saves this external object to a stream.
		/// </summary>
		/// <exception cref="System.IO.IOException">An I/O error has occurred.</exception>
		public void Save(System.IO.Stream stream, SaveOptions options = null)
		{
			Guard.ThrowIfNull(stream, nameof(stream));

			// With no path to derive a format from, the document's save options or
			// PdfSaveOptions.Default are used unchanged.
			if (options is null)
				options = Document?.SaveOptions ?? PdfSaveOptions.Default;

			switch (CreateContent(options))
			{
				case PdfFormContent formContent:
					formContent.Save(stream, options);
					break;

				case PdfImageContent imageContent:
					imageContent.Save(stream, (ImageSaveOptions)options);
					break;
			}
		}

		/// <summary>
		/// Builds a 1-by-1 form in the object's document, or in a new document when there is none.
		/// The subclass creates the visual content between BeginEdit and EndEdit(false, false), so
		/// the edit session is always closed before the element is returned.
		/// </summary>
		private PdfVisualContentElement CreateContent(SaveOptions options)
		{
			var content = new PdfForm(Document ?? new PdfDocument(), PdfRectangle.Create(0d, 0d, 1d, 1d)).Content;
			content.BeginEdit();
			var result = CreateVisualContent(content, options);
			content.EndEdit(false, false);
			return result;
		}

		#endregion

		/// <summary>
		/// These explicit IContentDrawable members forward to GetSize, ApplyTransform and DrawTo.
		/// </summary>
		PdfSize IContentDrawable.__ne50c5428b8499488721baab8()
			=> GetSize();

		void IContentDrawable.__nc0b005d503e884d947331771(ref PdfMatrix a)
			=> ApplyTransform(ref a);

		void IContentDrawable.__n1103f0a478611e0c53ef152a(PdfContentGroup a, in PdfMatrix b)
			=> DrawTo(a, in b);
	} // PdfExternalObject
} // GemBox.Pdf.Content
