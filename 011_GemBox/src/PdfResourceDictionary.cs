/*
 * Wraps a PDF resources dictionary, linking the raw dictionary and this object to each other and
 * giving cached typed views over its font, XObject, ExtGState, pattern, shading and properties
 * groups. The static constructor builds the keys for those groups and registers a factory so
 * dictionaries of this kind are wrapped on demand. The remaining methods work on the raw
 * dictionary: merging groups from another resource set, clearing, resetting names in the populated
 * groups, and splitting off a copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed partial class PdfResourceDictionary : ObjectBase, FallbackBrush
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName ResourcesKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName FontKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName XObjectKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName ExtGStateKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName PatternKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName ShadingKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName ProcSetKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly VersionedName PropertiesKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Config annotations;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private dzc fonts;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ItemTypeAdapter xObjects;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private adp extGStates;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private hyh patterns;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private cxe shadings;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ihw properties;

	internal override ObjectSource Source => lgi;

	/// <summary>
	/// The owner is found through the back-reference on the source's owning dictionary; it is null
	/// when there is no owning dictionary, and the cast fails if that back-reference is not a
	/// PdfDocument.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfDocument OwnerDocument => (PdfDocument)Source.OwningDictionary?.cfcv;

	static PdfResourceDictionary()
	{
		// ProcSetKey is the only key declared with PdfObjectType.Array; all others are
		// dictionaries, and PropertiesKey alone passes 92 instead of 91.
		ResourcesKey = new VersionedName(StringTable.bvwc(-1061094442), PdfObjectType.Dictionary, 91, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
		FontKey = new VersionedName(StringTable.bvwc(-1061094935), PdfObjectType.Dictionary, 91, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
		XObjectKey = new VersionedName(StringTable.bvwc(-1060901518), PdfObjectType.Dictionary, 91, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
		ExtGStateKey = new VersionedName(StringTable.bvwc(-1061094464), PdfObjectType.Dictionary, 91, PdfVersion.PDF_1_3, ReferenceFlags.Optional);
		PatternKey = new VersionedName(StringTable.bvwc(-1061096542), PdfObjectType.Dictionary, 91, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
		ShadingKey = new VersionedName(StringTable.bvwc(-1060726999), PdfObjectType.Dictionary, 91, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
		ProcSetKey = new VersionedName(StringTable.bvwc(-1061096528), PdfObjectType.Array, 91, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
		PropertiesKey = new VersionedName(StringTable.bvwc(-1060669479), PdfObjectType.Dictionary, 92, PdfVersion.PDF_1_2, ReferenceFlags.Optional);
		// Registering the factory here means that any dictionary built through it is wrapped in a
		// new PdfResourceDictionary.
		ObjectSource.tnn(PdfObjectFactory.ForDictionary((PdfDictionary dictionary) => new PdfResourceDictionary(dictionary)));
	}

	private PdfResourceDictionary(PdfDictionary dictionary)
	{
		lgi = dictionary;
		// The back-reference lets code holding only the raw dictionary find this wrapper, as
		// OwnerDocument does for its owner.
		lgi.cfcv = this;
	}

	[SpecialName]
	internal override PdfDictionary GetDictionary()
	{
		return lgi;
	}

	internal static PdfResourceDictionary Create(bool useAlternate)
	{
		// useAlternate picks which PdfDictionary factory builds the empty backing dictionary
		// before the wrapper finishes its setup.
		PdfResourceDictionary resources = new PdfResourceDictionary(useAlternate ? PdfDictionary.bikb() : PdfDictionary.bika());
		resources.__n7b348275aa4a546d96ca70fa();
		return resources;
	}

	public Config GetAnnotations()
	{
		// Each group view is created on first request and cached, so repeated calls return the
		// same object bound to this dictionary.
		return annotations ?? (annotations = new Config(this));
	}

	public dzc GetFonts()
	{
		return fonts ?? (fonts = new dzc(this));
	}

	public ItemTypeAdapter GetXObjects()
	{
		return xObjects ?? (xObjects = new ItemTypeAdapter(this));
	}

	public adp GetExtGStates()
	{
		return extGStates ?? (extGStates = new adp(this));
	}

	public hyh GetPatterns()
	{
		return patterns ?? (patterns = new hyh(this));
	}

	public cxe GetShadings()
	{
		return shadings ?? (shadings = new cxe(this));
	}

	public ihw GetProperties()
	{
		return properties ?? (properties = new ihw(this));
	}

	internal void AddProcSet(PdfArray procSet)
	{
		// The array goes into the dictionary under ProcSetKey through bikz.
		lgi.bikz(ProcSetKey, procSet);
	}

	public void Reset()
	{
		// Clearing removes every entry from the backing dictionary; the cached group views stay
		// and keep pointing at this dictionary.
		lgi.Clear();
	}

	internal void FlushSubResources()
	{
		// Only groups for which lhb reports a positive value have their names reset, so groups
		// that report none are not created just to be reset; ResourcesKey is handled by the
		// annotations view.
		if (lhb(ResourcesKey) > 0)
		{
			GetAnnotations().ResetNames();
		}
		if (lhb(FontKey) > 0)
		{
			GetFonts().ResetNames();
		}
		if (lhb(XObjectKey) > 0)
		{
			GetXObjects().ResetNames();
		}
		if (lhb(ExtGStateKey) > 0)
		{
			GetExtGStates().ResetNames();
		}
		if (lhb(PatternKey) > 0)
		{
			GetPatterns().ResetNames();
		}
		if (lhb(ShadingKey) > 0)
		{
			GetShadings().ResetNames();
		}
		if (lhb(PropertiesKey) > 0)
		{
			GetProperties().ResetNames();
		}
	}

	/// <summary>
	/// Merges group by group: names already in a target group are kept, and only missing entries
	/// are added, so the target wins every conflict.
	/// </summary>
	internal void CopyResourcesFrom(PdfResourceDictionary source, AttachMode mode)
	{
		PdfDictionary sourceDictionary = source.GetDictionary();
		PdfDictionary targetDictionary = GetDictionary();
		using (PdfDictionary.AttributeEnumerator entries = sourceDictionary.bikw())
		{
			while (entries.MoveNext())
			{
				NamedValue item = entries.Current;
				// Entries whose value is not a dictionary are skipped entirely.
				if (!(item.GetValue() is PdfDictionary sourceGroup))
				{
					continue;
				}
				PdfDictionary targetGroup = null;
				if (targetDictionary.TryGetValue(item.GetName(), out PdfValue existing))
				{
					// An existing target value that atsj does not resolve to a dictionary leaves
					// targetGroup null, and that group is skipped below.
					targetGroup = existing.atsj() as PdfDictionary;
				}
				else
				{
					// A missing group is created with the source group's count as capacity and
					// added before its entries are copied.
					targetGroup = PdfDictionary.bika(sourceGroup.Count);
					targetDictionary.Add(item.GetName(), targetGroup);
				}
				if (targetGroup == null)
				{
					continue;
				}
				using (PdfDictionary.AttributeEnumerator groupEntries = sourceGroup.bikw())
				{
					while (groupEntries.MoveNext())
					{
						NamedValue entry = groupEntries.Current;
						if (!targetGroup.ContainsKey(entry.GetName()))
						{
							// Node values pass through mode.kun before being added; other values
							// are added as they are.
							targetGroup.Add(entry.GetName(), entry.GetValue().IsNode() ? mode.kun((DataNode2)entry.GetValue()) : entry.GetValue());
						}
					}
				}
			}
		}
	}

	internal bool HasEntries()
	{
		// A dictionary with a parent object always reports entries; otherwise the answer comes
		// from tnt.
		if (!lgi.HasParentObject())
		{
			return lgi.tnt();
		}
		return true;
	}

	internal bool TrySplit(out PdfResourceDictionary split)
	{
		// With a parent object the entries go into a new dictionary of the same size and a new
		// wrapper is returned; otherwise bilc runs on this dictionary alone and split is null.
		if (lgi.HasParentObject())
		{
			PdfDictionary copy = PdfDictionary.bika(lgi.Count);
			lgi.bilc(copy);
			split = new PdfResourceDictionary(copy);
			return true;
		}
		lgi.bilc();
		split = null;
		return false;
	}

	PdfResourceDictionary FallbackBrush.__nf98d9e2831beddb1be2c047e()
	{
		return this;
	}
}
