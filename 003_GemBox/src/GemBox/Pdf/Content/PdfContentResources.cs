/*
 * Wraps a resources dictionary and hands out lazily created typed collections for its ExtGState,
 * ColorSpace, Pattern, Shading, XObject, Font and Properties entries, with raw access to ProcSet.
 * Each wrapper attaches itself to its dictionary, and a static constructor registers a factory
 * that builds a wrapper around a given dictionary. Besides access, it clears resource keys across
 * all categories and merges another resources dictionary into this one. It also copies itself
 * depending on whether its dictionary is the value of an indirect object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Linq;
using GemBox.Pdf.Annotations.Appearance;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

sealed class PdfContentResources : PdfObject, IPdfContentResourcesProvider
{
	/// <summary>
	/// Entry descriptors for each resource category, all optional. The typed collections are bound
	/// to these same descriptors.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo ExtGStateEntryInfo =
		new ("ExtGState", PdfValueTypes.Dictionary, 91, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo ColorSpaceEntryInfo =
		new ("ColorSpace", PdfValueTypes.Dictionary, 91, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo PatternEntryInfo =
		new ("Pattern", PdfValueTypes.Dictionary, 91, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo ShadingEntryInfo =
		new ("Shading", PdfValueTypes.Dictionary, 91, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo XObjectEntryInfo =
		new ("XObject", PdfValueTypes.Dictionary, 91, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo FontEntryInfo =
		new ("Font", PdfValueTypes.Dictionary, 91, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo ProcSetEntryInfo =
		new ("ProcSet", PdfValueTypes.Array, 91, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo PropertiesEntryInfo =
		new ("Properties", PdfValueTypes.Dictionary, 92, PdfVersion.PDF_1_2, PdfValueOptions.Optional);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfDictionary dictionary;

	internal override PdfBasicCollection Source => this.dictionary;
	internal override PdfDictionary Dictionary => this.dictionary;

	internal static PdfContentResources Create()
	{
		// Initialize runs only after construction has attached the wrapper to its new empty
		// dictionary.
		var resources = new PdfContentResources(PdfDictionary.Create());
		resources.Initialize();

		return resources;
	}

	static PdfContentResources()
	{
		// The registered factory wraps an existing dictionary without calling Initialize.
		PdfBasicCollection.RegisterAttachedObjectFactory(
			PdfObjectFactory.FromDictionary<PdfContentResources>(dictionary => new PdfContentResources(dictionary)));
	}

	private PdfContentResources(PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
		this.dictionary.AttachedObject = this;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfGraphicsStateResourceDictionary graphicsStates;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfColorSpaceResourceDictionary colorSpaces;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfPatternResourceDictionary patterns;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfShadingResourceDictionary shadings;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfExternalObjectResourceDictionary externalObjects;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfBasicFontResourceDictionary fonts;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfContentMarkPropertiesResourceDictionary contentMarkProperties;

	/// <summary>
	/// Each collection is created on first access and reused afterwards. It reads its
	/// sub-dictionary through a provider, so it reflects later changes to this dictionary.
	/// </summary>
	public PdfGraphicsStateResourceDictionary GraphicsStates => this.graphicsStates ?? (this.graphicsStates = new (this));
	public PdfColorSpaceResourceDictionary ColorSpaces => this.colorSpaces ?? (this.colorSpaces = new(this));
	public PdfPatternResourceDictionary Patterns => this.patterns ?? (this.patterns = new PdfPatternResourceDictionary(this));
	public PdfShadingResourceDictionary Shadings => this.shadings ?? (this.shadings = new PdfShadingResourceDictionary(this));
	public PdfExternalObjectResourceDictionary ExternalObjects => this.externalObjects ?? (this.externalObjects = new PdfExternalObjectResourceDictionary(this));
	public PdfBasicFontResourceDictionary Fonts => this.fonts ?? (this.fonts = new PdfBasicFontResourceDictionary(this));
	public PdfContentMarkPropertiesResourceDictionary ContentMarkProperties => this.contentMarkProperties ?? (this.contentMarkProperties = new PdfContentMarkPropertiesResourceDictionary(this));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfArray ProcSetEntry
	{
		get => this.dictionary.GetValue<PdfArray>(ProcSetEntryInfo);
		set => this.dictionary[ProcSetEntryInfo] = value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfDocument Document => (PdfDocument) this.Source.Root?.AttachedObject;

	private int GetCount(PdfDictionaryEntryInfo entryInfo)
		=> this.dictionary.GetValue<PdfDictionary>(entryInfo)?.Count ?? 0;

	public void Clear()
	{
		// This removes every entry, ProcSet included. Existing collection objects stay valid but
		// then see no sub-dictionary.
		this.dictionary.Clear();
	}

	/// <summary>
	/// Only non-empty categories are visited, so no collection object is created just to clear
	/// nothing.
	/// </summary>
	internal void ClearResourceKeys()
	{
		if (this.GetCount(ExtGStateEntryInfo) > 0)
			this.GraphicsStates.ClearResourceKeys();

		if (this.GetCount(ColorSpaceEntryInfo) > 0)
			this.ColorSpaces.ClearResourceKeys();

		if (this.GetCount(PatternEntryInfo) > 0)
			this.Patterns.ClearResourceKeys();

		if (this.GetCount(ShadingEntryInfo) > 0)
			this.Shadings.ClearResourceKeys();

		if (this.GetCount(XObjectEntryInfo) > 0)
			this.ExternalObjects.ClearResourceKeys();

		if (this.GetCount(FontEntryInfo) > 0)
			this.Fonts.ClearResourceKeys();

		if (this.GetCount(PropertiesEntryInfo) > 0)
			this.ContentMarkProperties.ClearResourceKeys();
	}

	internal PdfContentResources CloneIfNeeded()
	{
		// A dictionary that is the value of an indirect object is returned as is. Any other
		// dictionary is deep-cloned, and the clone gets its own wrapper.
		if (this.dictionary.IsValueOfIndirect)
			return this;

		return this.dictionary.Clone(true).GetOrCreateAttachedObject<PdfContentResources>();
	}

	/// <summary>
	/// Adds source resources whose names this dictionary lacks, so existing names win. For example,
	/// with this Font holding F1 and the source Font holding F1 and F2, only F2 is added. Container
	/// values are cloned through cloneContext.
	/// </summary>
	internal void Merge(PdfContentResources source, PdfCloneContext cloneContext)
	{
		var sourceDictionary = source.Dictionary;
		var thisDictionary = this.Dictionary;

		foreach (var sourceEntry in sourceDictionary)
		{
			// Only dictionary-valued categories are merged, so array entries such as ProcSet are
			// skipped.
			if (sourceEntry.Value.Direct is not PdfDictionary sourceResource)
				continue;

			PdfDictionary resource;

			if (thisDictionary.TryGetValue(sourceEntry.Key, out var value))
			{
				// An existing entry that is not a dictionary leaves resource null, and that
				// category is skipped.
				resource = value.Direct as PdfDictionary;
			}
			else
			{
				thisDictionary.Add(sourceEntry.Key, resource = PdfDictionary.Create(sourceResource.Count));
			}

			if (resource != null)
			{
				foreach (var sourceResourceEntry in sourceResource)
				{
					if (!resource.ContainsKey(sourceResourceEntry.Key))
						resource.Add(sourceResourceEntry.Key, sourceResourceEntry.Value.IsContainer ? cloneContext.GetOrClone((PdfBasicContainer) sourceResourceEntry.Value) : sourceResourceEntry.Value);
				}
			}
		}
	}

	internal bool IsValueOfIndirectOrHasIndirectChild()
		=> this.dictionary.IsValueOfIndirect || this.dictionary.HasIndirectChild();

	/// <summary>
	/// If the dictionary is the value of an indirect object, its children are copied as direct
	/// objects into a new wrapper, and the method returns true. Otherwise the conversion happens in
	/// place, clone is null, and it returns false.
	/// </summary>
	internal bool CloneChildrenToDirect(out PdfContentResources clone)
	{
		if (this.dictionary.IsValueOfIndirect)
		{
			var dictionary = PdfDictionary.Create(this.dictionary.Count);
			this.dictionary.CloneChildrenToDirect(dictionary);
			clone = new PdfContentResources(dictionary);

			return true;
		}
		else
		{
			this.dictionary.CloneChildrenToDirect(null);
			clone = null;

			return false;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfContentResources IPdfContentResourcesProvider.Resources => this;
}
