/*
 * Wraps a trailer dictionary and its object collection, giving typed access to the standard
 * trailer entries. Each entry is described with its value type, first PDF version and options. One
 * constructor adopts a dictionary already read from a file and makes it the collection's root; the
 * other starts an empty dictionary for a section being written. The Size and Prev setters reject
 * negative values. Seal locks the dictionary shallowly and separately locks the file-related keys.
 * The static helpers read Encrypt without decryption and validate the two-string ID array, with
 * stricter rules under encryption.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Collections;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.IO
{
	sealed class PdfFileTrailer : PdfFileObject, IPdfFileTrailer
	{
		#region Constructors

		internal PdfFileTrailer(PdfDictionary dictionary, PdfFileObjectCollection fileObjects)
		{
			this.dictionary = dictionary;
			// Links the dictionary back to this wrapper in both constructors.
			this.dictionary.AttachedObject = this;

			this.fileObjects = fileObjects;
			// Registers the dictionary that was read as the collection's root.
			this.fileObjects.SetRoot(this.dictionary);
		}

		internal PdfFileTrailer(PdfFileSection fileSection)
		{
			this.dictionary = PdfDictionary.Create();
			this.dictionary.AttachedObject = this;

			// Here the collection is built around the new dictionary directly, with a false flag,
			// instead of calling SetRoot.
			this.fileObjects = new PdfFileObjectCollection(fileSection, this.dictionary, false);
		}

		#endregion

		#region Properties

		internal override PdfBasicCollection Source { get { return this.dictionary; } }
		internal override PdfDictionary Dictionary { get { return this.dictionary; } }
		private protected override bool IsRoot { get { return true; } }
		internal override PdfFileObjectCollection FileObjects { get { return this.fileObjects; } }

		public int Size
		{
			// Size is a required entry, so the getter reads Value without a null check, whereas
			// Prev and XRefStm return null when their entries are absent.
			get { return this.dictionary.GetValue<PdfInteger>(SizeEntryInfo).Value; }
			internal set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

				this.dictionary[SizeEntryInfo] = PdfInteger.Create(value);
			}
		}
		public long? Prev
		{
			get { return this.dictionary.GetValue<PdfInteger>(PrevEntryInfo)?.LongValue; }
			internal set
			{
				// The check lets null through, so Prev can be cleared.
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), value, "Argument is less than zero.");

				// A null Prev stores null under the Prev key instead of an integer.
				this.dictionary[PrevEntryInfo] = value == null ? null : PdfInteger.Create(value.Value);
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public PdfDictionary Root { get { return (PdfDictionary)this.dictionary[RootEntryInfo]; } }
		public PdfDictionary Encrypt { get { return GetEncryptEntry(this.dictionary); } }
		public PdfDictionary Info { get { return (PdfDictionary)this.dictionary[InfoEntryInfo]; } }
		public PdfArray ID { get { return GetIDEntry(this, this.dictionary); } }
		public long? XRefStm { get { return this.dictionary.GetValue<PdfInteger>(XRefStmEntryInfo)?.LongValue; } }

		#endregion

		#region Methods

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfFileObjectCollection fileObjects;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo SizeEntryInfo = new PdfDictionaryEntryInfo(nameof(Size), PdfValueTypes.Number, PdfType.None, PdfVersion.PDF_1_0, PdfValueOptions.Required | PdfValueOptions.Direct);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo PrevEntryInfo = new PdfDictionaryEntryInfo(nameof(Prev), PdfValueTypes.Number, PdfType.None, PdfVersion.PDF_1_0, PdfValueOptions.Direct);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo RootEntryInfo = new PdfDictionaryEntryInfo(nameof(Root), PdfValueTypes.Dictionary, PdfType.None, PdfVersion.PDF_1_0, PdfValueOptions.Required | PdfValueOptions.Indirect);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo EncryptEntryInfo = new PdfDictionaryEntryInfo(nameof(PdfFileTrailer.Encrypt), PdfValueTypes.Dictionary, PdfType.None, PdfVersion.PDF_1_1, PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo InfoEntryInfo = new PdfDictionaryEntryInfo(nameof(Info), PdfValueTypes.Dictionary, PdfType.None, PdfVersion.PDF_1_0, PdfValueOptions.Indirect);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo IDEntryInfo = new PdfDictionaryEntryInfo(nameof(ID), PdfValueTypes.Array, PdfType.None, PdfVersion.PDF_1_1, PdfValueOptions.Optional);
		/// <summary>
		/// Same key as IDEntryInfo, but required and direct; it is used when the trailer has an
		/// Encrypt entry.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo IDEncryptEntryInfo = new PdfDictionaryEntryInfo(nameof(ID), PdfValueTypes.Array, PdfType.None, PdfVersion.PDF_1_1, PdfValueOptions.Required | PdfValueOptions.Direct);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo XRefStmEntryInfo = new PdfDictionaryEntryInfo(nameof(XRefStm), PdfValueTypes.Number, PdfType.ByteOffset, PdfVersion.PDF_1_5, PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static IEnumerable<PdfDictionaryEntryInfo> FileRelatedEntryInfos
		{
			get
			{
				yield return SizeEntryInfo;
				yield return PrevEntryInfo;
				yield return EncryptEntryInfo;
				yield return IDEntryInfo;
				yield return XRefStmEntryInfo;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly ICollection<PdfName> FileRelatedKeys = new HashSet<PdfName>(FileRelatedEntryInfos.Select(i => i.Key));

		internal override void Seal()
		{
			// The dictionary itself is made shallowly read-only first, and then the file-related
			// keys get their own SetReadOnly pass.
			this.dictionary.SetShallowReadOnly();
			this.dictionary.SetReadOnly(FileRelatedKeys);
		}

		public override string ToString()
		{
			return GemBox.Messages.Format("trailer << Size={0} >>", Size);
		}

		internal static PdfDictionary GetEncryptEntry(PdfDictionary dictionary)
		{
			// An indirect Encrypt value that has not been read yet is read with decryption off,
			// through the reader of the file that owns it, before the indexer returns the
			// dictionary.
			if (dictionary.TryGetValue(EncryptEntryInfo.Key, out var encrypt) && encrypt.IsIndirect)
			{
				var encryptIndirect = (PdfIndirectObject)encrypt;
				if (!encryptIndirect.IsRead)
					using (encryptIndirect.RootFileObjects.FileSection.File.Reader.SetDoNotDecrypt())
						encryptIndirect.ReadValue();
			}

			return (PdfDictionary)dictionary[EncryptEntryInfo];
		}


		/// <summary>
		/// Takes the trailer through the interface, so any IPdfFileTrailer can share this ID lookup
		/// and its validation.
		/// </summary>
		internal static PdfArray GetIDEntry(IPdfFileTrailer @this, PdfDictionary dictionary)
		{
			// When Encrypt is present, ID is looked up with the stricter required, direct entry
			// info.
			var value = (PdfArray)dictionary[@this.Encrypt == null ? IDEntryInfo : IDEncryptEntryInfo];
			return ValidateIDEntry(value, @this.Encrypt != null, dictionary);
		}

		internal static PdfArray ValidateIDEntry(PdfArray value, bool encrypt, PdfDictionary dictionary)
		{
			if (value != null)
			{
				// Exactly two items are accepted. A three-item array, for example, throws an
				// exception naming whichever entry info was in force.
				if (value.Count != 2)
					throw new InvalidPdfDictionaryEntryException(Messages.InvalidPdfArrayLength(2), encrypt ? IDEncryptEntryInfo : IDEntryInfo, dictionary, value);

				// With encryption, both items must be direct strings; without it, only the string
				// type is required.
				var itemInfo = encrypt ? IDEncryptItemInfo : IDItemInfo;
				ValidateIDEntryItem(value, 0, itemInfo);
				ValidateIDEntryItem(value, 1, itemInfo);
			}

			return value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo IDEncryptItemInfo = new PdfArrayItemInfo(PdfValueTypes.String, PdfType.None, PdfValueOptions.Required | PdfValueOptions.Direct);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfArrayItemInfo IDItemInfo = new PdfArrayItemInfo(PdfValueTypes.String, PdfType.None, PdfValueOptions.Required);

		private static void ValidateIDEntryItem(PdfArray value, int index, PdfArrayItemInfo itemInfo)
		{
			// Throw exception to notify the user of an invalid array item.
			// This avoids getting NullReferenceException if array item is null or a different kind of object.
			if (value.GetValue<PdfString>(index, itemInfo) == null)
				throw new InvalidPdfArrayItemException("PDF array item is not according to the specification.", itemInfo, value, index);
		}

		#endregion

		#region IPdfFileTrailer

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfDictionary IPdfFileTrailer.Source { get { return this.dictionary; } }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfFileObjectCollection IPdfFileTrailer.FileObjects { get { return this.fileObjects; } }

		void IPdfFileTrailer.Seal()
		{
			Seal();
		}

		#endregion
	}
}
