/*
 * Tracks the PDF documents that belong to one file section and keeps each document's file-object
 * collection bound to that section. Add builds a new object collection for the document, attaches
 * it and, when the section is being read, copies the section trailer's entries into the document
 * dictionary. Remove and Clear detach the collection before dropping the document. Move keeps the
 * collection but rebinds it to another section and moves the document into that section's list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using GemBox.Collections;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.IO
{
	[DebuggerDisplay("Count = {Count}")]
	[DebuggerTypeProxy(typeof(EnumerableDebugView<PdfDocument>))]
	sealed class PdfFileDocumentCollection : IEnumerable<PdfDocument>
	{
		#region Constructors

		internal PdfFileDocumentCollection(PdfFileSection fileSection)
		{
			this.FileSection = fileSection;
		}

		#endregion

		#region Properties

		[Obfuscation]
		public int Count { get { return this.documents.Count; } }
		public PdfFileSection FileSection { get; }

		#endregion

		#region Methods

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IList<PdfDocument> documents = new List<PdfDocument>();


		private static void Attach(PdfDocument document, PdfFileObjectCollection value)
		{
			document.SetFileObjects(value);
		}

		private static void Detach(PdfDocument document)
		{
			document.SetFileObjects(null);
		}

		internal void Add(PdfDocument document)
		{
			// The flag passed to the new collection is true only when the section state is
			// Writing.
			var fileObjects = new PdfFileObjectCollection(this.FileSection, document.Dictionary, this.FileSection.State == PdfFileSectionState.Writing);
			this.documents.Add(document);
			Attach(document, fileObjects);

			// Only a reading section seeds the document dictionary from its trailer; a writing
			// section leaves the dictionary as it is.
			if (this.FileSection.State == PdfFileSectionState.Reading)
				InitializeDocumentDictionary(document.Dictionary, fileObjects);
		}

		internal bool Remove(PdfDocument document)
		{
			Detach(document);
			return this.documents.Remove(document);
		}

		/// <summary>
		/// Unlike Remove, the document is not detached. Its existing collection is pointed at
		/// updateSection, and the document goes straight into that section's private list,
		/// bypassing Add, so no new collection or trailer copy is made.
		/// </summary>
		internal void Move(PdfDocument document, PdfFileSection updateSection)
		{
			this.documents.Remove(document);
			document.FileObjects.SetFileSection(updateSection);
			updateSection.Documents.documents.Add(document);
		}

		internal void Clear()
		{
			// Each document is detached before the list is emptied, so no document keeps this
			// section's collection.
			foreach (var document in this)
				Detach(document);

			this.documents.Clear();
		}

		private void InitializeDocumentDictionary(Objects.PdfDictionary documentDictionary, PdfFileObjectCollection documentFileObjects)
		{
			var fileRelatedKeys = this.FileSection.TrailerFileRelatedKeys;

			foreach (var entry in this.FileSection.Trailer.Source)
			{
				var key = entry.Key;

				// Keys in the section's TrailerFileRelatedKeys are skipped, except the ID key,
				// which is still copied; every other entry is cloned through the document's
				// collection.
				if (fileRelatedKeys.Contains(key) && !key.Equals(PdfFileTrailer.IDEntryInfo.Key))
					continue;

				documentDictionary.Add(key, documentFileObjects.Clone(entry.Value, false));
			}

			documentDictionary.ResetVersion();
		}

		public IEnumerator<PdfDocument> GetEnumerator()
		{
			return this.documents.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.documents.GetEnumerator();
		}

		#endregion
	}
}
