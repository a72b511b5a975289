/*
 * Groups several arrays and an options value behind getters. The setters are private, so the
 * arrays are only assigned during construction, and MergeWith changes a clone rather than this
 * bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ResourceBundle
{
	private FontLookupKey[] primaryItems;
	private FontLookupKey[] secondaryItems;
	private FourPartValue[] brushes;
	private ElementDefinition[] fonts;
	private ShapeQuad options;
	private PathGeometry3[] sources;

	public ResourceBundle(
		PathGeometry3[] sources,
		FontLookupKey[] primaryItems = null,
		FontLookupKey[] secondaryItems = null,
		FourPartValue[] brushes = null,
		ElementDefinition[] fonts = null,
		ShapeQuad options = default)
	{
		this.SetSources(sources);
		// Null optional arrays become empty, so these four getters never return null; sources is
		// stored as passed.
		this.SetPrimaryItems(primaryItems ?? Array.Empty<FontLookupKey>());
		this.SetSecondaryItems(secondaryItems ?? Array.Empty<FontLookupKey>());
		this.SetBrushes(brushes ?? Array.Empty<FourPartValue>());
		this.SetFonts(fonts ?? Array.Empty<ElementDefinition>());
		this.SetOptions(options);
	}

	public FontLookupKey[] GetPrimaryItems()
		=> primaryItems;

	private void SetPrimaryItems(
		FontLookupKey[] items)
		=> primaryItems = items;

	public FontLookupKey[] GetSecondaryItems()
		=> secondaryItems;

	private void SetSecondaryItems(
		FontLookupKey[] items)
		=> secondaryItems = items;

	public FourPartValue[] GetBrushes()
		=> brushes;

	private void SetBrushes(
		FourPartValue[] values)
		=> brushes = values;

	public ElementDefinition[] GetFonts()
		=> fonts;

	private void SetFonts(
		ElementDefinition[] values)
		=> fonts = values;

	public ShapeQuad GetOptions()
		=> options;

	private void SetOptions(
		ShapeQuad value)
		=> options = value;

	public PathGeometry3[] GetSources()
		=> sources;

	private void SetSources(
		PathGeometry3[] values)
		=> sources = values;

	public ResourceBundle MergeWith(
		IEnumerable<FontLookupKey> items)
	{
		var result = this.Clone();
		// Entries are keyed by font name. ToDictionary throws if two current secondary items share
		// a name, and each incoming item overwrites the entry with its name, so the last one wins.
		Dictionary<string, FontLookupKey> byName = result.GetSecondaryItems().ToDictionary(item => item.GetFontName());

		foreach (var item in items)
			byName[item.GetFontName()] = item;

		result.SetSecondaryItems(byName.Values.ToArray());
		return result;
	}

	/// <summary>
	/// Each array is copied with ToArray, so the clone holds its own arrays.
	/// </summary>
	public ResourceBundle Clone()
		=> new ResourceBundle(this.GetSources().ToArray(), this.GetPrimaryItems().ToArray(), this.GetSecondaryItems().ToArray(), this.GetBrushes().ToArray(), this.GetFonts().ToArray(), this.GetOptions());
}
