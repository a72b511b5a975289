/*
 * Colour value that pairs an inner colour with a SoftMask. The pattern, component count and
 * components all come from the inner value, while ExtraData returns the mask. Resolving against a
 * document or a copier resolves both parts, and equality and hashing combine the mask with the
 * inner value.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content.Patterns;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
#nullable disable
internal sealed class WrappedPaint : ColorValue4
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly ColorValue4 inner;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly SoftMask softMask;

  public WrappedPaint(ColorValue4 buffer, SoftMask space)
  {
    this.inner = buffer;
    this.softMask = space;
  }

  public ColorValue4 GetInner() => this.inner;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public override PdfPattern Pattern => this.GetInner().Pattern;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public override SoftMask ExtraData => this.softMask;

  [SpecialName]
  public override int GetCount() => this.GetInner().GetCount();

  protected override double GetComponent(int i) => this.GetInner()[i];

  internal override ColorValue4 ResolveForDocument(PdfDocument doc)
  {
    ColorValue4 buffer = this.GetInner().ResolveForDocument(doc);
    SoftMask mask = this.ExtraData.abey(doc);
    // When resolving changes neither part, the same instance is returned, so an unchanged paint
    // keeps its identity and is not reallocated.
    return object.ReferenceEquals((object) buffer, (object) this.GetInner()) && object.ReferenceEquals((object) mask, (object) this.ExtraData) ? (ColorValue4) this : (ColorValue4) new WrappedPaint(buffer, mask);
  }

  internal override ColorValue4 ResolveForContext(PdfDocumentCopier resources)
  {
    // Unlike ResolveForDocument, this always builds a new wrapper, even if neither part changed.
    return (ColorValue4) new WrappedPaint(this.GetInner().ResolveForContext(resources), this.ExtraData.abez(resources));
  }

  protected internal override bool ValuesEqual(ColorValue4 other)
  {
    // The mask is compared by reference, and the inner colour with Equals.
    return other is WrappedPaint wrapped && (object) this.ExtraData == (object) wrapped.ExtraData && this.GetInner().Equals((object) wrapped.GetInner());
  }

  public override void AddHashComponents(ref HashCode hash)
  {
    hash.Add<int>(this.ExtraData.GetHashCode());
    this.GetInner().AddHashComponents(ref hash);
  }
}
