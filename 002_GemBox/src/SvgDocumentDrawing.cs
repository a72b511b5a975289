/*
 * Exposes an SVG drawing of fixed size as an image source, with 72 DPI and no data key, style
 * sheet or stream. A drawing either wraps a document it is given, which is registered at once with
 * the renderer context under a fresh id, or records one. In the second case, CreateDrawingContext
 * returns a nested context that opens a referenced element. On Close, that context ends the
 * element and stores its target surface as the owner's ReferencedDocument. After that,
 * CreateDrawingContext throws, so each drawing records at most once.
 */
using System.Diagnostics;

sealed class SvgDocumentDrawing : ImageSource3 {
  readonly DoubleSize size;
  readonly External.Svg.SvgDrawingRendererContext renderContext;
  External.Svg.SvgDocument referencedDocument;
  public SvgDocumentDrawing (DoubleSize size, External.Svg.SvgDrawingRendererContext context) {
    this.size = size;
    renderContext = context;
  }
  public SvgDocumentDrawing (DoubleSize size, External.Svg.SvgDrawingRendererContext context, External.Svg.SvgDocument document) : this (size, context) {
    ReferencedDocument = document;
    // The id comes from the shared renderer context, so each registration gets the next id from
    // that counter.
    context.InitializeReferencedElement (document, context.GetNextSvgDocumentId ());
  }
  public External.Svg.SvgDocument ReferencedDocument {
    get {
      return referencedDocument;
    }
    private set {
      referencedDocument = value;
    }
  }
  public DrawingContext3 CreateDrawingContext () {
    // A document that is already set, whether given or recorded, blocks any new drawing context.
    if (ReferencedDocument != null) {
      throw new System.InvalidOperationException ();
    }
    return new ReferencedElementContext2 (this);
  }
  object ImageSource3.DataKey {
    get {
      throw new System.NotSupportedException ();
    }
  }
  ImageFormat2 ImageSource3.GetStyleSheet () {
    throw new System.NotSupportedException ();
  }
  System.IO.Stream ImageSource3.OpenStream () {
    throw new System.NotSupportedException ();
  }
  double ImageSource3.GetWidth () {
    return size.GetWidth ();
  }
  double ImageSource3.GetHeight () {
    return size.GetHeight ();
  }
  double ImageSource3.GetDefaultDpi () {
    return 72d;
  }
  sealed class ReferencedElementContext2 : External.Svg.SvgDrawingContext {
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    readonly SvgDocumentDrawing owner;
    /// <summary>
    /// The size is narrowed from double to float before it becomes an SvgUnit, so very precise
    /// sizes lose digits.
    /// </summary>
    public ReferencedElementContext2 (SvgDocumentDrawing owner) : base (new External.Svg.SvgDocument () {Width = (External.Svg.SvgUnit)(float)owner.size.GetWidth (), Height = (External.Svg.SvgUnit)(float)owner.size.GetHeight ()}, owner.renderContext) {
      this.owner = owner;
      rendererContext.BeginReferencedElement (targetSurface, rendererContext.GetNextSvgDocumentId ());
    }
    public override void Close () {
      base.Close ();
      // The element is ended after base.Close, and only then is the surface published to the
      // owner.
      rendererContext.EndReferencedElement (targetSurface);
      owner.ReferencedDocument = targetSurface;
    }
  }
}
