/*
 * Declares the operations that a concrete processor, defined in this assembly, must supply. These
 * cover read-only metrics (version, scale, layout, palette, size units, margins, padding, border
 * and opacity) and a lookup chain. In that chain a CodePointSource is resolved to a ushort index,
 * the index is mapped to an entry or a fallback entry, and drawable items are built from a source.
 * BuildItems takes both the source and an index of the kind TryResolveIndex produces, while
 * TryBuildItems takes only the source.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

internal abstract class ElementProcessor
{
	/// <summary>
	/// Internal constructor limits subclassing to this assembly.
	/// </summary>
	internal ElementProcessor()
	{
	}

	public abstract RenderContext2 GetContext();

	public abstract ushort GetVersion();

	public abstract float GetScale();

	public abstract LayoutInfo GetLayout();

	public abstract MetricsHeader GetPalette();

	public abstract short GetWidthUnits();

	public abstract short GetHeightUnits();

	public abstract short GetMarginLeft();

	public abstract short GetMarginRight();

	public abstract short GetMarginTop();

	public abstract short GetMarginBottom();

	public abstract short GetPaddingLeft();

	public abstract short GetPaddingRight();

	public abstract short GetPaddingTop();

	public abstract short GetPaddingBottom();

	public abstract short GetBorderWidth();

	public abstract short GetBorderStyle();

	public abstract float GetOpacity();

	internal abstract bool TryResolveIndex(CodePointSource source, out ushort index);

	/// <summary>
	/// This overload also takes an optional following source and reports an extra combined flag
	/// alongside the index.
	/// </summary>
	internal abstract bool TryResolveIndex(CodePointSource source, CodePointSource? next, out ushort index, out bool combined);

	/// <summary>
	/// NotNullWhen tells callers that entry is non-null whenever the method returns true.
	/// </summary>
	internal abstract bool TryGetEntry(ushort index, [NotNullWhen(true)] out EntryInfo? entry);

	internal abstract bool TryGetFallbackEntry(ushort index, [NotNullWhen(true)] out EntryInfo? entry);

	public abstract bool TryBuildItems(CodePointSource source, ElementGeometry geometry, ElementSize size, FilterSettings filter, ResolveOptions options, [NotNullWhen(true)] out IReadOnlyList<DrawableElement>? items);

	internal abstract IReadOnlyList<CodePointSource> ListKeys();

	internal abstract IReadOnlyList<DrawableElement> BuildItems(CodePointSource source, ushort index, ElementGeometry geometry, ElementSize size, FilterSettings filter, ResolveOptions options);

	internal abstract bool TryGetDefaultProfile([NotNullWhen(true)] out Input? profile);

	internal abstract void ApplyStyle(ChunkIndex chunkIndex);

	internal abstract bool TryGetPairOffset(ushort first, ushort second, out Vector2 offset);

	internal abstract void PopulateEntries(EntryListBase entries);
}
