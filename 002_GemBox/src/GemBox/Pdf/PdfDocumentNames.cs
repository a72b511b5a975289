/*
 * Exposes the document's name dictionary as a set of typed name trees, each bound to one entry of
 * that dictionary. The outer storage supplies the name dictionary itself, which may be absent.
 * Each tree is built on its first request and cached, so later calls return the same instance.
 * Trees reach their entry through a NamedEntryAccessor, which rereads the current name dictionary
 * on every call and, on write, sets the entry or removes it, dropping the whole name dictionary
 * once its last entry is gone. Nested tree subclasses convert between stored PDF objects and
 * destination or form values.
 */
namespace GemBox.Pdf
{
	using System.Diagnostics;
	using GemBox.Pdf.Objects;
	using GemBox.Pdf.Content;
	
	/// <summary>
	/// Represents a set of names and corresponding objects that are referred to by name from elsewhere in the file.
	/// </summary>
	public sealed partial class PdfDocumentNames : PdfObject
	{
		/// <summary>
		/// Storage for the name dictionary; every read goes back through it instead of holding the
		/// dictionary, so a replaced or cleared dictionary is seen at once.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly CollectionStorage dictionary;
		
		/// <summary>
		/// Cached trees, each null until its getter first runs.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DestinationTree destinationsTree;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FormTree formsTree;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfEmbeddedFileSpecificationTree embeddedFilesTree;
		
		internal PdfDocumentNames(CollectionStorage dictionary)
		{
			this.dictionary = dictionary;
			// Registers this object as owner of the name dictionary that the storage holds at
			// construction time.
			PdfObjectExtensions.AssignOwner(this, this.dictionary.GetDictionary());
		}
		
		/// <summary>
		/// Entry descriptors, one per name tree, each giving the entry's key, its expected
		/// dictionary type, the PDF version passed with it and its optional status; the accessor
		/// uses them both to look up an entry and to get the key name for removal.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor destinationsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898110313), PdfObjectType2.Dictionary, 0x58, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor formsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898153893), PdfObjectType2.Dictionary, 0x58, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor scriptsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108582), PdfObjectType2.Dictionary, 0x59, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor pagesKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898110288), PdfObjectType2.Dictionary, 0x59, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor templatesKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108631), PdfObjectType2.Dictionary, 0x59, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor idsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108615), PdfObjectType2.Dictionary, 0x59, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor urlsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108665), PdfObjectType2.Dictionary, 0x59, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor embeddedFilesKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108652), PdfObjectType2.Dictionary, 0x59, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor alternatesKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108696), PdfObjectType2.Dictionary, 0x59, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly static PdfEntryDescriptor renditionsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108733), PdfObjectType2.Dictionary, 0x59, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override CollectionStorage Container {
			get { return this.dictionary; }
		}

		/// <summary>
		/// Source and GetDictionary return the live dictionary from storage, which can be null when
		/// the document has no name dictionary.
		/// </summary>
		internal override PdfBasicCollection Source {
			get { return this.dictionary.GetDictionary(); }
		}
		
		internal override PdfDictionary GetDictionary()
		{
			return this.dictionary.GetDictionary();
		}

		/// <summary>
		/// Gets the name tree containing named destinations.
		/// </summary>
		public PdfTree<PdfString, PdfDestination> Destinations {
			get {
				// The tree holds no copy of the entry, because its accessor rereads the name
				// dictionary each time, so the cached tree stays usable after the entry is added
				// or removed.
				if (this.destinationsTree == null)
					this.destinationsTree = new DestinationTree(new NamedEntryAccessor(this, PdfDocumentNames.destinationsKey));
				
				return this.destinationsTree;
			}
		}

		/// <summary>
		/// Gets the name tree containing named form objects.
		/// </summary>
		internal PdfTree<PdfString, PdfForm> GetFormsTree()
		{
			// Same pattern as Destinations; forms get their own tree type because of how a form
			// value is written, see FormTree.
			if (this.formsTree == null)
				this.formsTree = new FormTree(new NamedEntryAccessor(this, PdfDocumentNames.formsKey));
			
			return this.formsTree;
		}

		/// <summary>
		/// Gets the name tree containing named scripts.
		/// </summary>
		internal PdfTree<PdfString, PdfDictionary> GetScriptsTree()
		{
			// Scripts, IDs, URLs, alternates and renditions all use the general dictionary tree,
			// told apart only by their entry key.
			if (this.scriptsTree == null)
				this.scriptsTree = new DictionaryTree(new NamedEntryAccessor(this, PdfDocumentNames.scriptsKey));
			
			return this.scriptsTree;
		}

		/// <summary>
		/// Gets the name tree containing named pages.
		/// </summary>
		internal PdfTree<PdfString, PdfPage> GetPagesTree()
		{
			// Named pages and page templates share the PageTree type but are kept apart by their
			// entry keys.
			if (this.pagesTree == null)
				this.pagesTree = new PageTree(new NamedEntryAccessor(this, PdfDocumentNames.pagesKey));
			
			return this.pagesTree;
		}

		/// <summary>
		/// Gets the name tree containing named page templates.
		/// </summary>
		internal PdfTree<PdfString, PdfPage> GetTemplatesTree()
		{
			if (this.templatesTree == null)
				this.templatesTree = new PageTree(new NamedEntryAccessor(this, PdfDocumentNames.templatesKey));
			
			return this.templatesTree;
		}

		/// <summary>
		/// Gets the name tree containing identifiers.
		/// </summary>
		internal PdfTree<PdfString, PdfDictionary> GetIdsTree()
		{
			if (this.idsTree == null)
				this.idsTree = new DictionaryTree(new NamedEntryAccessor(this, PdfDocumentNames.idsKey));
			
			return this.idsTree;
		}

		/// <summary>
		/// Gets the name tree containing URLs.
		/// </summary>
		internal PdfTree<PdfString, PdfDictionary> GetUrlsTree()
		{
			if (this.urlsTree == null)
				this.urlsTree = new DictionaryTree(new NamedEntryAccessor(this, PdfDocumentNames.urlsKey));
			
			return this.urlsTree;
		}

		/// <summary>
		/// Gets the embedded files name tree.
		/// </summary>
		public PdfEmbeddedFileSpecificationTree EmbeddedFiles {
			get {
				// Embedded files use the public specification tree type, built on the same
				// accessor as the internal trees.
				if (this.embeddedFilesTree == null)
					this.embeddedFilesTree = new PdfEmbeddedFileSpecificationTree(new NamedEntryAccessor(this, PdfDocumentNames.embeddedFilesKey));
				
				return this.embeddedFilesTree;
			}
		}

		/// <summary>
		/// Gets the name tree containing alternate presentations.
		/// </summary>
		internal PdfTree<PdfString, PdfDictionary> GetAlternatesTree()
		{
			if (this.alternatesTree == null)
				this.alternatesTree = new DictionaryTree(new NamedEntryAccessor(this, PdfDocumentNames.alternatesKey));
			
			return this.alternatesTree;
		}

		/// <summary>
		/// Gets the name tree containing renditions.
		/// </summary>
		internal PdfTree<PdfString, PdfDictionary> GetRenditionsTree()
		{
			if (this.renditionsTree == null)
				this.renditionsTree = new DictionaryTree(new NamedEntryAccessor(this, PdfDocumentNames.renditionsKey));
			
			return this.renditionsTree;
		}
		
		private sealed class FormTree : PdfTree<PdfString, PdfForm>
		{
			internal FormTree(CollectionStorage storage) : base(storage)
			{
			}
			
			/// <summary>
			/// A form is written as the stream of its dictionary rather than the dictionary itself;
			/// reading is left to the base tree.
			/// </summary>
			private protected override PdfBasicObject WriteValue(PdfForm value)
			{
				return value.GetDictionary().Stream;
			}
		}
		
		/// <summary>
		/// Presents one entry of the name dictionary as a storage slot, so a tree can read and
		/// replace its root dictionary without knowing where it lives.
		/// </summary>
		private sealed class NamedEntryAccessor : CollectionStorage
		{
			private readonly PdfDocumentNames owner;
			private readonly PdfEntryDescriptor key;
			
			internal NamedEntryAccessor(PdfDocumentNames owner, PdfEntryDescriptor key)
			{
				this.owner = owner;
				this.key = key;
			}
			
			public PdfDictionary GetDictionary()
			{
				// The null-conditional yields null when no name dictionary exists, so a tree over
				// a document without names reads as having no root.
				return (PdfDictionary)this.owner.dictionary.GetDictionary()?.GetEntry(this.key);
			}
			
			public void SetDictionary(PdfDictionary value)
			{
				// Clearing removes the key, and if that removal left the name dictionary empty,
				// the outer storage is set to null so no empty name dictionary stays behind.
				// Example: with only the embedded files entry present, clearing that tree removes
				// the name dictionary entirely; with two entries present, only the one key goes.
				if (value == null)
				{
					PdfDictionary names = this.owner.dictionary.GetDictionary();
					if (names != null && names.Remove(this.key.GetPdfName()) && names.Count == 0)
					{
						this.owner.dictionary.SetDictionary(null);
						return;
					}
				}
				else
				{
					PdfObjectExtensions.CreateOwnedDictionary(this.owner).SetEntry(this.key, value.GetWritable(false));
				}
			}
			
			public bool IsReadOnly()
			{
				// Reported as always writable, so trees over the name dictionary accept changes.
				return false;
			}
		}
		
		/// <summary>
		/// Reading converts the stored object with PdfDestination.FromObject; writing hands back
		/// the destination's BasicObject.
		/// </summary>
		private sealed class DestinationTree : PdfTree<PdfString, PdfDestination>
		{
			internal DestinationTree(CollectionStorage storage) : base(storage)
			{
			}
			
			private protected override PdfDestination ReadValue(PdfBasicObject value)
			{
				return PdfDestination.FromObject(value);
			}
			
			private protected override PdfBasicObject WriteValue(PdfDestination value)
			{
				return value.BasicObject;
			}
		}
	}
}
