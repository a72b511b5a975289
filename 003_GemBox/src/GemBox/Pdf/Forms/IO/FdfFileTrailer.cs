/*
 * Holds an FDF trailer as one dictionary, which is also the root of its file object collection,
 * and exposes the Root entry and the IPdfFileTrailer view. The reading constructor wraps a parsed
 * dictionary and registers it as root of the section's objects. The writing constructor creates an
 * empty dictionary with a new collection. The owning section calls SetSize once its
 * cross-reference section is known, and calls Seal just before the dictionary is written.
 */
using System.Diagnostics;
using GemBox.Pdf.IO;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.Forms.IO
{
	// Represents a trailer in an FDF file.
	internal sealed class FdfFileTrailer : PdfFileObject, IPdfFileTrailer
	{
		#region Constructors

		internal FdfFileTrailer(PdfDictionary dictionary, PdfFileObjectCollection fileObjects)
		{
			this.dictionary = dictionary;
			// Both constructors set AttachedObject, so the dictionary refers back to this trailer.
			this.dictionary.AttachedObject = this;
			this.fileObjects = fileObjects;
			this.fileObjects.SetRoot(this.dictionary);
		}

		internal FdfFileTrailer(FdfFileSection fileSection)
		{
			this.dictionary = PdfDictionary.Create();
			this.dictionary.AttachedObject = this;
			this.fileObjects = new PdfFileObjectCollection(fileSection, this.dictionary, false);
		}

		#endregion

		#region PdfFileObject Members

		internal override PdfBasicCollection Source => this.dictionary;

		internal override PdfDictionary Dictionary => this.dictionary;

		private protected sealed override bool IsRoot => true;

		internal override PdfFileObjectCollection FileObjects => this.fileObjects;

		#endregion

		#region Root

		/// <summary>
		/// The Root entry must be present, must be a dictionary and must be stored as an indirect
		/// reference.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo RootEntryInfo =
			new PdfDictionaryEntryInfo("Root", PdfValueTypes.Dictionary, 466,
				PdfVersion.PDF_1_0, PdfValueOptions.Required | PdfValueOptions.Indirect);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public PdfDictionary Root
		{
			get => (PdfDictionary)this.dictionary[RootEntryInfo];
			internal set => this.dictionary[RootEntryInfo] = value;
		}

		#endregion

		/// <summary>
		/// Size stays -1 until this is called, and the value is kept outside the dictionary.
		/// </summary>
		internal void SetSize(int value)
		{
			this.size = value;
		}

		/// <summary>
		/// FdfFileSection calls this right before it writes the trailer dictionary.
		/// </summary>
		internal override void Seal()
		{
			this.dictionary.SetShallowReadOnly();
		}

		#region Methods

		public override string ToString()
		{
			// Root must be set and held indirectly, because its IndirectParent is dereferenced
			// here.
			return Messages.Format("trailer << Root={0} >>", this.Root.IndirectParent.Id);
		}

		#endregion

		#region IPdfFileTrailer Members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int IPdfFileTrailer.Size => this.size;

		/// <summary>
		/// An FDF file has one section, so there is no previous one; Encrypt, Info and ID below are
		/// likewise always null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		long? IPdfFileTrailer.Prev => null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfDictionary IPdfFileTrailer.Encrypt => null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfDictionary IPdfFileTrailer.Info => null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfArray IPdfFileTrailer.ID => null;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfDictionary IPdfFileTrailer.Source => this.dictionary;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfFileObjectCollection IPdfFileTrailer.FileObjects => this.fileObjects;

		// Seals immutable object.
		void IPdfFileTrailer.Seal() => this.Seal();

		#endregion

		#region Fields

		// Trailer is represented using dictionary only.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;
		// Trailer can be aware of objects that are reachable through its entries.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfFileObjectCollection fileObjects;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int size = -1;

		#endregion
	}
}
