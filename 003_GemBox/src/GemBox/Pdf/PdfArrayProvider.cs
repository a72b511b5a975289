/*
 * Gives code one interface for reaching a PDF array, either held in an entry of a source object's
 * dictionary or as one fixed array instance. The entry provider reads the entry through the
 * source's current dictionary. On write, it asks the source for an editable dictionary when none
 * exists. The instance provider returns its array and throws on any set.
 */
using System;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
	internal abstract class PdfArrayProvider : IPdfArrayProvider
	{
		public static IPdfArrayProvider Create(PdfObject source, PdfDictionaryEntryInfo entryInfo)
		{
			return new PdfArrayEntryProvider(source, entryInfo);
		}
		
		public static IPdfArrayProvider Create(PdfArray array)
		{
			return new PdfArrayInstanceProvider(array);
		}
		
		private readonly PdfDictionaryEntryInfo entryInfo;
		
		protected PdfArrayProvider(PdfDictionaryEntryInfo entryInfo)
		{
			this.entryInfo = entryInfo;
		}
		
		protected abstract PdfObject Source { get; }
		
		protected virtual PdfDictionary SourceDictionary
		{
			get { return this.Source.Dictionary; }
		}
		
		protected virtual PdfDictionary GetEditableSourceDictionary()
		{
			// The editable dictionary is requested only when the source has none yet, and only the
			// setter uses this path.
			return this.SourceDictionary ?? this.Source.GetProviderEditableDictionary();
		}
		
		public PdfArray Array
		{
			get
			{
				return (PdfArray) this.SourceDictionary?[this.entryInfo];
			}
			set
			{
				// A null value with no dictionary is a no-op. For a Required entry it empties the
				// current array instead of touching the entry, which may itself be null.
				if (value == null)
				{
					if (this.SourceDictionary == null)
						return;
					
					if ((this.entryInfo.SetOptions & PdfValueOptions.Required) != 0)
					{
						this.Array?.Clear();
						return;
					}
				}
				
				// Also reached by null for optional entries, which passes null to the dictionary
				// indexer.
				this.GetEditableSourceDictionary()[this.entryInfo] = value;
			}
		}
		
		private sealed class PdfArrayEntryProvider : PdfArrayProvider
		{
			private readonly PdfObject source;
			
			public PdfArrayEntryProvider(PdfObject source, PdfDictionaryEntryInfo entryInfo) : base(entryInfo)
			{
				this.source = source;
			}
			
			protected override PdfObject Source => this.source;
		}
		
		private sealed class PdfArrayInstanceProvider : IPdfArrayProvider
		{
			private readonly PdfArray array;
			
			public PdfArrayInstanceProvider(PdfArray array) {
				this.array = array;
			}
			
			public PdfArray Array
			{
				get { return this.array; }
				// This provider exposes a fixed instance, so it has no entry to replace.
				set { throw new NotSupportedException(); }
			}
		}
	}
}
