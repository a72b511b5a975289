/*
 * Represents a marker that is a point, a range start or a range end in a node sequence. Style and
 * properties live on the start marker. Every getter and setter resolves to it first, so an end
 * marker reads and writes its matching start's values. Starts and ends are paired by scanning
 * neighbouring nodes with a depth counter, so nested ranges pair correctly. ChildList offers a
 * list adapter over the start's properties for range markers and null for points.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class RangeMarkerNode : ElementNode
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal StyleInfo style;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal DictionaryWrapper properties;
  private readonly MarkBoundary position;

  internal RangeMarkerNode(ContentContainer container, MarkBoundary position)
    : base(container)
  {
    this.position = position;
  }

  [SpecialName]
  public override ContentKind3 Kind() => ContentKind3.Mark;

  public MarkBoundary GetPosition() => this.position;

  /// <summary>
  /// For an end marker with no matching start, ResolveStart returns null and this throws
  /// NullReferenceException.
  /// </summary>
  public StyleInfo GetStyle() => this.ResolveStart().style;

  public void SetStyle(StyleInfo value)
  {
    RangeMarkerNode start = this.ResolveStart();
    start.SetField<StyleInfo>(ref start.style, value);
  }

  /// <summary>
  /// Returns the shared default dictionary when nothing is stored. Use EnsureWritableProperties to
  /// get one that can be edited.
  /// </summary>
  public DictionaryWrapper GetProperties() => this.ResolveStart().properties ?? DictionaryWrapper.DefaultDictionary;

  public void SetProperties(DictionaryWrapper value)
  {
    RangeMarkerNode start = this.ResolveStart();
    // Compacts before storing, and a null value clears the properties. The reference check skips
    // NotifyChanged when the same compacted instance is already stored.
    DictionaryWrapper compacted = value?.Compact(NodeOptions.Default);
    if (object.ReferenceEquals(start.properties, compacted))
      return;
    start.properties = compacted;
    start.NotifyChanged();
  }

  /// <summary>
  /// Creates a dictionary when none exists, clones a read-only one, and replaces a non-dictionary
  /// source, such as an array set through MarkerListAdapter. It raises NotifyChanged even when
  /// nothing was replaced.
  /// </summary>
  public DictionaryWrapper EnsureWritableProperties()
  {
    RangeMarkerNode start = this.ResolveStart();
    DictionaryWrapper result = start.properties;
    if (result == null)
    {
      DictionaryWrapper created = DictionaryWrapper.CreateDefault(false);
      result = created;
      start.properties = created;
    }
    else
    {
      DataSource2 source = result.sourceDict;
      if (source.GetObjectType() == PdfObjectType.Dictionary)
      {
        if (source.IsReadOnly)
        {
          DictionaryWrapper cloned = result.Clone();
          result = cloned;
          start.properties = cloned;
        }
      }
      else
      {
        DictionaryWrapper created = DictionaryWrapper.CreateDefault(false);
        result = created;
        start.properties = created;
      }
    }
    start.NotifyChanged();
    return result;
  }

  public FieldCollection ChildList
  {
    get
    {
      return this.GetPosition() == MarkBoundary.Point ? null : new FieldCollection(new RangeMarkerNode.MarkerListAdapter(this.ResolveStart()));
    }
  }

  internal PdfBaseObject GetRunProperties() => this.GetProperties().GetParent();

  internal void SetRunProperties(PdfBaseObject value) => this.SetProperties(value?.ToDictionary());

  internal RangeMarkerNode ResolveStart()
  {
    // Point and start markers return themselves. Only an end marker searches backward.
    return this.GetPosition() != MarkBoundary.End ? this : this.FindStart();
  }

  internal RangeMarkerNode ResolveEnd()
  {
    switch (this.GetPosition())
    {
      case MarkBoundary.Start:
        return this.FindEnd();
      default:
        return this;
    }
  }

  public override string ToString()
  {
    // End markers omit the style, because their own style field is never the one in use.
    return this.Kind().ToString() + ResourceStrings.GetString(-1865220374) + this.GetPosition().ToString() + ResourceStrings.GetString(-1865220374) + (this.GetPosition() != MarkBoundary.End ? this.style.ToString() : string.Empty);
  }

  private RangeMarkerNode FindStart()
  {
    // Walking backward, each End raises the depth, so the next Start closes that inner range
    // instead of being returned. For S1 S2 E2 E1, starting at E1: E2 gives depth 1, S2 brings it
    // back to 0, and S1 is returned. Point markers are skipped, and null means no match.
    int depth = 0;
    foreach (ElementNode node in this.GetPreviousNodes())
    {
      if (node.Kind() == ContentKind3.Mark)
      {
        RangeMarkerNode marker = (RangeMarkerNode) node;
        switch (marker.GetPosition())
        {
          case MarkBoundary.Start:
            if (depth > 0)
            {
              --depth;
              continue;
            }
            return marker;
          case MarkBoundary.End:
            ++depth;
            continue;
          default:
            continue;
        }
      }
    }
    return null;
  }

  private RangeMarkerNode FindEnd()
  {
    // Mirrors FindStart going forward. Each Start raises the depth, and the first End found at
    // depth 0 is the match.
    int depth = 0;
    foreach (ElementNode node in this.GetNextNodes())
    {
      if (node.Kind() == ContentKind3.Mark)
      {
        RangeMarkerNode marker = (RangeMarkerNode) node;
        switch (marker.GetPosition())
        {
          case MarkBoundary.Start:
            ++depth;
            break;
          case MarkBoundary.End:
            if (depth > 0)
            {
              --depth;
              break;
            }
            return marker;
        }
      }
    }
    return null;
  }

  private protected override ElementNode CloneCore(
    ContentContainer container,
    CloneOptions2 options)
  {
    return this.CloneWith(container, options);
  }

  internal RangeMarkerNode CloneWith(ContentContainer container, CloneOptions2 options)
  {
    // Copies the style reference as is. Properties are recompacted with the options' node options,
    // or with the target document's defaults when no options are given.
    return new RangeMarkerNode(container, this.GetPosition())
    {
      style = this.style,
      properties = this.properties?.Compact(options != null ? options.GetNodeOptions() : container.Document.NodeOptions.Default)
    };
  }

  private sealed class MarkerListAdapter : ListAdapterBase
  {
    private readonly RangeMarkerNode owner;

    internal MarkerListAdapter(RangeMarkerNode owner) => this.owner = owner;

    [SpecialName]
    public PdfArray GetTabStops()
    {
      // Returns null when the stored source is a dictionary or nothing is stored.
      return this.owner.properties?.sourceDict as PdfArray;
    }

    [SpecialName]
    public void SetTabStops(PdfArray value)
    {
      if (value != null)
      {
        // Gives the array an indirect reference before wrapping it as the properties.
        if (!value.HasIndirectReference())
          IndirectObject.Create((Operand) value);
        this.owner.properties = DictionaryWrapper.Wrap(value);
      }
      else
      {
        PdfArray current = this.GetTabStops();
        // Assigning null is a no-op when the stored array is already empty. Otherwise a new empty
        // array, made indirect, replaces the properties.
        if (current != null && current.Count == 0)
          return;
        PdfArray emptyArray = PdfArray.CreateEmpty();
        IndirectObject.Create((Operand) emptyArray);
        this.owner.properties = DictionaryWrapper.Wrap(emptyArray);
      }
    }
  }
}
