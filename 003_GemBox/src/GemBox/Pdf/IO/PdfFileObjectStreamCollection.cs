/*
 * Caches one file section's object streams, keyed by the object number of the indirect stream
 * object. The indexer checks the cache first. On a miss it resolves the number through the
 * section's cross-reference data. An entry owned by another section is fetched from that section's
 * own collection. Otherwise a new object stream is built from the stream object in this section's
 * trailer objects. Any non-null result is cached.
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
	[DebuggerTypeProxy(typeof(EnumerableDebugView<PdfObjectStream>))]
	sealed class PdfFileObjectStreamCollection : IEnumerable<PdfObjectStream>
	{
		#region Constructors

		internal PdfFileObjectStreamCollection(PdfFileSection fileSection)
		{
			this.FileSection = fileSection;
		}

		#endregion

		#region Properties

		[Obfuscation]
		public int Count { get { return this.dictionary.Count; } }
		public PdfFileSection FileSection { get; }

		#endregion

		#region Methods

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IDictionary<int, PdfObjectStream> dictionary = new Dictionary<int, PdfObjectStream>();


		internal void Add(PdfObjectStream objectStream)
		{
			// Dictionary.Add throws if a stream with the same object number is already cached.
			this.dictionary.Add(objectStream.Dictionary.ParentStream.IndirectParent.FileObjectId.ObjectNumber, objectStream);
		}

		internal PdfObjectStream this[int objectNumber]
		{
			get
			{
				if (!this.dictionary.TryGetValue(objectNumber, out var objectStream))
				{
					objectStream = Find(objectNumber);
					if (objectStream != null)
						this.dictionary.Add(objectNumber, objectStream);
				}

				return objectStream;
			}
		}

		private PdfObjectStream Find(int objectNumber)
		{
			var fileObjectId = this.FileSection.GetFileObjectId(objectNumber);
			// Unknown object numbers give null, which the indexer returns without caching.
			if (fileObjectId == null)
				return null;

			if (fileObjectId.EntrySection != this.FileSection)
				return fileObjectId.EntrySection.ObjectStreams[objectNumber];

			// The lookup uses generation number 0 and casts the value to a stream.
			return new PdfObjectStream(((Objects.PdfStream)this.FileSection.Trailer.FileObjects[new Objects.PdfIndirectObjectIdentifier(objectNumber, 0)].Value).Dictionary);
		}

		public IEnumerator<PdfObjectStream> GetEnumerator()
		{
			return this.dictionary.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
