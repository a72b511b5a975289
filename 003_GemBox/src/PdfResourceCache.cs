/*
 * Lazily built typed views over named sub-dictionaries of the owner's PDF dictionary. Each getter
 * creates its accessor on first call, caches it in a field and returns that same instance
 * afterwards. Every accessor sits on a KeyedDictionaryStore that reads and writes a single entry
 * of the owner's dictionary, chosen by a static ValueDescriptor. Clearing a store's entry removes
 * its key, and when that leaves the owner's dictionary empty, the owner's dictionary is set to
 * null.
 */
using System.Diagnostics;

internal sealed partial class PdfResourceCache : EncodingBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IEditable owner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ArrayAccessor arrayAccessor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FibAccessor fibAccessor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private NamedItemRegistry streamFilter;

	internal PdfResourceCache(IEditable owner)
	{
		this.owner = owner;
		// Attaches the owner's current dictionary to this instance during construction.
		PdfObjectExtensions.AttachDictionary(this, this.owner.GetDictionary());
	}

	/// <summary>
	/// Each descriptor pairs a key label with the Dictionary type, a minimum PDF version from 1.2
	/// to 1.5 and an optional requirement.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor arrayDescriptor = new ValueDescriptor(StringTable.GetLabel(-535546854), ObjectType.Dictionary, 88, PdfVersion.PDF_1_2, PdfRequirement.Optional, (PdfRequirement?)null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor fibDescriptor = new ValueDescriptor(StringTable.GetLabel(-535457948), ObjectType.Dictionary, 88, PdfVersion.PDF_1_3, PdfRequirement.Optional, (PdfRequirement?)null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor metadataDescriptor = new ValueDescriptor(StringTable.GetLabel(-535545001), ObjectType.Dictionary, 89, PdfVersion.PDF_1_3, PdfRequirement.Optional, (PdfRequirement?)null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor stateDescriptor = new ValueDescriptor(StringTable.GetLabel(-535546687), ObjectType.Dictionary, 89, PdfVersion.PDF_1_3, PdfRequirement.Optional, (PdfRequirement?)null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor textStateDescriptor = new ValueDescriptor(StringTable.GetLabel(-535544968), ObjectType.Dictionary, 89, PdfVersion.PDF_1_3, PdfRequirement.Optional, (PdfRequirement?)null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor pageDescriptor = new ValueDescriptor(StringTable.GetLabel(-535544984), ObjectType.Dictionary, 89, PdfVersion.PDF_1_3, PdfRequirement.Optional, (PdfRequirement?)null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor fontDescriptor = new ValueDescriptor(StringTable.GetLabel(-535544990), ObjectType.Dictionary, 89, PdfVersion.PDF_1_3, PdfRequirement.Optional, (PdfRequirement?)null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor streamFilterDescriptor = new ValueDescriptor(StringTable.GetLabel(-535545187), ObjectType.Dictionary, 89, PdfVersion.PDF_1_4, PdfRequirement.Optional, (PdfRequirement?)null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor catalogDescriptor = new ValueDescriptor(StringTable.GetLabel(-535545215), ObjectType.Dictionary, 89, PdfVersion.PDF_1_4, PdfRequirement.Optional, (PdfRequirement?)null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor infoDescriptor = new ValueDescriptor(StringTable.GetLabel(-535545170), ObjectType.Dictionary, 89, PdfVersion.PDF_1_5, PdfRequirement.Optional, (PdfRequirement?)null);

	internal override IEditable Owner
	{
		get
		{
			return owner;
		}
	}

	internal override ObjectCollectionBase Source
	{
		get
		{
			// Source and GetDictionary both ask the owner on every call, so they follow later
			// changes to the owner's dictionary.
			return owner.GetDictionary();
		}
	}

	internal override PdfDictionary2 GetDictionary()
	{
		return owner.GetDictionary();
	}

	public NodeBackedDictionary<GlyphKey, Deleter> GetArrayAccessor()
	{
		// Coalescing assignment builds the accessor only on the first call; the other getters
		// follow the same pattern.
		return arrayAccessor ?? (arrayAccessor = new ArrayAccessor(new KeyedDictionaryStore(this, arrayDescriptor)));
	}

	internal NodeBackedDictionary<GlyphKey, PdfPage> GetFibAccessor()
	{
		return fibAccessor ?? (fibAccessor = new FibAccessor(new KeyedDictionaryStore(this, fibDescriptor)));
	}

	internal NodeBackedDictionary<GlyphKey, PdfDictionary2> GetMetadataAccessor()
	{
		return metadataAccessor ?? (metadataAccessor = new DictionaryAccessor(new KeyedDictionaryStore(this, metadataDescriptor)));
	}

	internal NodeBackedDictionary<GlyphKey, ElementBehavior> GetStateAccessor()
	{
		return stateAccessor ?? (stateAccessor = new BehaviorAccessor(new KeyedDictionaryStore(this, stateDescriptor)));
	}

	internal NodeBackedDictionary<GlyphKey, ElementBehavior> GetTextStateAccessor()
	{
		return textStateAccessor ?? (textStateAccessor = new BehaviorAccessor(new KeyedDictionaryStore(this, textStateDescriptor)));
	}

	internal NodeBackedDictionary<GlyphKey, PdfDictionary2> GetPageAccessor()
	{
		return pageAccessor ?? (pageAccessor = new DictionaryAccessor(new KeyedDictionaryStore(this, pageDescriptor)));
	}

	internal NodeBackedDictionary<GlyphKey, PdfDictionary2> GetFontAccessor()
	{
		return fontAccessor ?? (fontAccessor = new DictionaryAccessor(new KeyedDictionaryStore(this, fontDescriptor)));
	}

	public NamedItemRegistry GetStreamFilter()
	{
		// The stream filter view is a NamedItemRegistry over its store rather than a
		// NodeBackedDictionary.
		return streamFilter ?? (streamFilter = new NamedItemRegistry(new KeyedDictionaryStore(this, streamFilterDescriptor)));
	}

	internal NodeBackedDictionary<GlyphKey, PdfDictionary2> GetCatalogAccessor()
	{
		return catalogAccessor ?? (catalogAccessor = new DictionaryAccessor(new KeyedDictionaryStore(this, catalogDescriptor)));
	}

	internal NodeBackedDictionary<GlyphKey, PdfDictionary2> GetInfoAccessor()
	{
		return infoAccessor ?? (infoAccessor = new DictionaryAccessor(new KeyedDictionaryStore(this, infoDescriptor)));
	}

	private sealed class FibAccessor : NodeBackedDictionary<GlyphKey, PdfPage>
	{
		internal FibAccessor(IEditable store)
			: base(store)
		{
		}

		private protected override Value2 GetSource(PdfPage page)
		{
			// A page is stored as the Reference of its dictionary, not as the dictionary itself.
			return page.GetDictionary().Reference;
		}
	}

	private sealed class KeyedDictionaryStore : IEditable
	{
		private readonly PdfResourceCache parent;

		private readonly ValueDescriptor descriptor;

		internal KeyedDictionaryStore(PdfResourceCache parent, ValueDescriptor descriptor)
		{
			this.parent = parent;
			this.descriptor = descriptor;
		}

		public PdfDictionary2 GetDictionary()
		{
			// Returns null when the owner has no dictionary; otherwise the value under this
			// descriptor is cast directly to PdfDictionary2.
			return (PdfDictionary2)parent.owner.GetDictionary()?.GetValue(descriptor);
		}

		public void SetDictionary(PdfDictionary2 value)
		{
			// A null value removes this key; the owner's dictionary is dropped only if the key was
			// present and its removal left the dictionary empty.
			if (value == null)
			{
				PdfDictionary2 dictionary = parent.owner.GetDictionary();
				if (dictionary != null && dictionary.Remove(descriptor.GetKey()) && dictionary.Count == 0)
				{
					parent.owner.SetDictionary(null);
					return;
				}
			}
			else
			{
				// The owner's dictionary is obtained through EnsureDictionary, and a clone made
				// with Clone(false) is stored instead of the passed instance.
				PdfObjectExtensions.EnsureDictionary(parent).SetValue(descriptor, value.Clone(false));
			}
		}

		public bool IsReadOnly()
		{
			return false;
		}
	}

	private sealed class ArrayAccessor : NodeBackedDictionary<GlyphKey, Deleter>
	{
		internal ArrayAccessor(IEditable store)
			: base(store)
		{
		}

		private protected override Deleter WrapObject(Value2 value)
		{
			// Wraps raw values with Deleter.FromValue, and GetSource below returns a Deleter's
			// Value.
			return Deleter.FromValue(value);
		}

		private protected override Value2 GetSource(Deleter item)
		{
			return item.Value;
		}
	}
}
