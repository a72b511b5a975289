/*
 * Groups equally sized page sections into one unit. The first section sets the shared page bounds,
 * and the union of all content bounds becomes the layout result. GetGapBetween reports the margins
 * around that content, and GetCandidates yields the grouped paragraph-style items.
 */
using System;
using System.Collections.Generic;

internal sealed class SectionLayoutEngine : LineBreakBase<PageSection>
{
  public SectionLayoutEngine()
    : base()
  {
  }

  public override MarkerKind Kind()
  {
    return MarkerKind.Section;
  }

  /// <summary>
  /// The first vector holds the left and top margins, the second the right and bottom; for example,
  /// bounds 0..600 with content 50..560 give 50 and 40.
  /// </summary>
  public Bounds GetGapBetween()
  {
    return new Bounds(
      PolygonGeometry2.CreateVector(GetLayoutResult().GetLeft() - GetBounds().GetLeft(), GetLayoutResult().GetTop() - GetBounds().GetTop()),
      PolygonGeometry2.CreateVector(GetBounds().GetRight() - GetLayoutResult().GetRight(), GetBounds().GetBottom() - GetLayoutResult().GetBottom()));
  }

  public bool TryAdd(PageSection a)
  {
    if (GetItems().Count <= 0)
    {
      SetBounds(a.GetBounds());
      SetLayoutResult(a.GetContentBounds());
      GetItems().Add(a);
      return true;
    }
    // A section joins only if its width and height match the first section's, within FloatCompare
    // tolerance.
    if (!FloatCompare.AreEqual(a.GetBounds().GetWidth(), this.GetBounds().GetWidth()) || !FloatCompare.AreEqual(a.GetBounds().GetHeight(), this.GetBounds().GetHeight()))
      return false;
    SetLayoutResult(GetLayoutResult().Union(a.GetContentBounds()));
    GetItems().Add(a);
    return true;
  }

  public override void SnapToGrid()
  {
    Bounds bounds = this.GetBounds();
    double width = Math.Round(bounds.GetWidth());
    bounds = this.GetBounds();
    // The page bounds move to the origin; content edges are rounded separately, so 10.4..20.6
    // becomes 10..21, with width 11.
    this.SetBounds(new Bounds(0d, 0d, width, Math.Round(bounds.GetHeight())));

    bounds = this.GetLayoutResult();
    double left = Math.Round(bounds.GetLeft());
    bounds = this.GetLayoutResult();
    double top = Math.Round(bounds.GetTop());
    bounds = this.GetLayoutResult();
    double right = Math.Round(bounds.GetRight());
    bounds = this.GetLayoutResult();
    double bottom = Math.Round(bounds.GetBottom());
    this.SetLayoutResult(new Bounds(left, top, right - left, bottom - top));
  }

  protected override IEnumerable<IParagraphStyle> GetCandidates()
  {
    foreach (PageSection section in GetItems())
    {
      foreach (ITableItem item in section.GetItems())
      {
        // Items that are not IParagraphStyle are skipped.
        IParagraphStyle candidate = item as IParagraphStyle;
        if (candidate != null)
          yield return candidate;
      }
    }
  }
}
