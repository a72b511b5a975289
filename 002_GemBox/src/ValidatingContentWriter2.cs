/*
 * Sits between a content producer and an inner IPdfContentWriter, and checks each operator call
 * against a small state machine. The state lives in contentKind (glyph header, page level, path,
 * clipping path, text) plus counters for q, marked content and compatibility nesting. Each public
 * operator asks one Check method for a decision: Execute forwards the call to the inner writer and
 * updates the state, Skip drops it, Report records it or throws, and Postpone queues it.
 * Postponement only happens in FixInvalid mode: a state operator arriving inside a path sets
 * pathPending and is queued, and the next painting operator flushes the queue so that the clip and
 * paint run first and the queued operators run afterwards. In FixInvalid mode the checks also
 * insert missing operators (glyph header, BT, ET, m) as they go, and Dispose closes any path, text
 * object or nested section still open before it disposes the inner writer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

/// <summary>
/// Wraps a content writer and checks that each operator appears where it is allowed, fixing, reporting or rejecting misplaced operators.
/// </summary>
internal sealed class ValidatingContentWriter2 : IPdfContentWriter, IDisposable
{
    /// <summary>
    /// Inner writer that receives every operator that passes the checks; it is also the target of
    /// the public ReportError, the event subscriptions and Dispose.
    /// </summary>
    readonly IPdfContentWriter writer;
    /// <summary>
    /// Source of resource lookups: SetGraphicsState reads entries from GetActions() and may replace
    /// them, and BeginMarkedContent reads GetImages().
    /// </summary>
    readonly PdfCatalog catalog;
    /// <summary>
    /// Decides what happens to misplaced operators: FixInvalid repairs or drops them, ReportInvalid
    /// forwards errors to the inner writer, and any other value makes the private ReportError
    /// throw.
    /// </summary>
    readonly ContentFixMode fixMode;
    /// <summary>
    /// Optional. When it is null, FlushPendingOperations leaves the closed flag and path style
    /// alone, and EndText records no text matrix, so no automatic text position restore can happen.
    /// </summary>
    readonly IPdfGraphicsObject graphicsObject;
    /// <summary>
    /// Operators held back while pathPending is true, kept in call order; the last entry is always
    /// the painting operator that triggered the flush.
    /// </summary>
    readonly List<TypedValueChain> pendingOperations = new List<TypedValueChain>();
    /// <summary>
    /// True while color operators are allowed. CheckColorAllowed, SetGraphicsState and
    /// BeginMarkedContent read it, and the two glyph metric operators can flip it in FixInvalid
    /// mode.
    /// </summary>
    private bool isColored;
    /// <summary>
    /// Current position in the content grammar. Every Check method switches on it, and most
    /// executed operators move it to a new state.
    /// </summary>
    private Type3ContentKind contentKind;
    /// <summary>
    /// pathPending is true from the moment a state operator is postponed inside a path until
    /// FlushPendingOperations runs, and only FixInvalid branches set it. disposed makes Dispose run
    /// its closing work once.
    /// </summary>
    private bool pathPending, disposed;
    /// <summary>
    /// Nesting counters for q, for marked content sections opened by the two DrawMarkedContentPoint
    /// methods, and for BX sections. The last one counts the subset of marked sections opened
    /// inside the current text object.
    /// </summary>
    private int saveDepth, markedContentDepth, compatibilityDepth, textMarkedContentDepth;
    /// <summary>
    /// Current point and start of the current subpath. They are null after ResetPathState; in that
    /// case the implicit MoveTo in CheckPathConstruction uses 0, 0.
    /// </summary>
    private double? subpathStartX, subpathStartY, currentX, currentY;
    /// <summary>
    /// Clip operator executed most recently; Dispose reapplies it when it finishes an open path.
    /// Painting does not clear it, only ResetPathState does.
    /// </summary>
    private PdfOperator? lastClipOperator;
    /// <summary>
    /// Painting operator executed most recently. Dispose uses it to end a path left open, and falls
    /// back to EndPath when none is recorded.
    /// </summary>
    private PdfOperator? lastPaintOperator;
    /// <summary>
    /// Text matrix captured at the last EndText. CheckTextOperator uses it to restore the text
    /// position when a text-showing operator arrives outside BT in FixInvalid mode. MoveTo,
    /// AppendRectangle, q and several others clear it.
    /// </summary>
    private PdfMatrix? lastTextMatrix;
    /// <summary>
    /// Set by CheckColorAllowed and by the Report branches of a few operators, and never reset
    /// between calls. EnqueueOrReport reports instead of queuing while it holds Report.
    /// </summary>
    private OperationDecision lastDecision;

    /// <summary>
    /// Defaults are ReportInvalid mode, no graphics object, colored glyphs and a start at page
    /// level. Passing Type3FontHeader makes the writer expect a glyph metric operator before
    /// anything else.
    /// </summary>
    public ValidatingContentWriter2(IPdfContentWriter writer, PdfCatalog catalog, ContentFixMode fixMode = ContentFixMode.ReportInvalid, IPdfGraphicsObject graphicsObject = null, bool isColored = true, Type3ContentKind contentKind = Type3ContentKind.PageDescriptionLevel)
    {
        this.writer = writer;
        this.catalog = catalog;
        this.fixMode = fixMode;
        this.graphicsObject = graphicsObject;
        this.isColored = isColored;
        this.contentKind = contentKind;
    }

    /// <summary>
    /// Pattern shared by the general state setters below. CheckGeneralState allows them at page
    /// level and inside text, Execute forwards the call and Skip drops it. Any other decision
    /// (Report or Postpone) goes to EnqueueOrReport, with the operand rebuilt as a PDF object so it
    /// can be queued or reported. Example in FixInvalid mode: after m 0 0 l 10 10, SetLineWidth(2)
    /// sets pathPending and is queued, and the following Stroke flushes and writes S and then w 2.
    /// </summary>
    public void SetLineWidth(double lineWidth)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetLineWidth(lineWidth);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetLineWidth, new PdfBasicObject[] { PdfNumber.Create(lineWidth) });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetLineWidth; the integer cap style is wrapped as PdfInteger only when it
    /// has to be queued or reported.
    /// </summary>
    public void SetLineCap(int lineCap)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetLineCap(lineCap);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetLineCap, new PdfBasicObject[] { PdfInteger.Create(lineCap) });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetLineCap, with the join style wrapped as PdfInteger.
    /// </summary>
    public void SetLineJoin(int lineJoin)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetLineJoin(lineJoin);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetLineJoin, new PdfBasicObject[] { PdfInteger.Create(lineJoin) });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetLineWidth.
    /// </summary>
    public void SetMiterLimit(double miterLimit)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetMiterLimit(miterLimit);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetMiterLimit, new PdfBasicObject[] { PdfNumber.Create(miterLimit) });
                break;
        }
    }

    /// <summary>
    /// Both operands go into one operand list, so a queued dash pattern replays together with its
    /// phase.
    /// </summary>
    public void SetDashPattern(PdfArray dashArray, double dashPhase)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetDashPattern(dashArray, dashPhase);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetDashPattern, new PdfBasicObject[] { dashArray, PdfNumber.Create(dashPhase) });
                break;
        }
    }

    /// <summary>
    /// Two checks in order: the position through CheckGeneralState, then CheckColorAllowed. Only an
    /// operator that is correctly placed is tested for color. A color rejection is reported
    /// directly and not queued, because reaching Execute means no path is pending.
    /// </summary>
    public void SetRenderingIntent(PdfName intent)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                // CheckColorAllowed also stores its result in lastDecision, which later steers
                // EnqueueOrReport.
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetRenderingIntent(intent);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetRenderingIntent, new PdfBasicObject[] { intent });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetRenderingIntent, new PdfBasicObject[] { intent });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetLineWidth.
    /// </summary>
    public void SetFlatness(double flatness)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetFlatness(flatness);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetFlatness, new PdfBasicObject[] { PdfNumber.Create(flatness) });
                break;
        }
    }

    /// <summary>
    /// In uncolored content a named graphics state resource for which HasKnownEntries is true is
    /// refused or replaced; colored content writes the operator directly at the end of the branch.
    /// </summary>
    public void SetGraphicsState(PdfName dictionaryName)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                if (!isColored)
                {
                    // Looks the name up in catalog.GetActions(); when nothing is found the result
                    // is null and the call falls through to a normal write.
                    GraphicsStateResource state = catalog.GetActions().Lookup(dictionaryName, 0, out _);
                    if (state != null && state.HasKnownEntries())
                    {
                        // FixInvalid replaces the resource under the same name with state.Clone()
                        // and still writes the operator, so the name in the content stream still
                        // resolves.
                        if (fixMode == ContentFixMode.FixInvalid)
                        {
                            catalog.GetActions().Replace(dictionaryName, state.Clone());
                            writer.SetGraphicsState(dictionaryName);
                            break;
                        }

                        // Storing Report makes later EnqueueOrReport calls report rather than
                        // queue.
                        lastDecision = OperationDecision.Report;
                        ReportNotAllowed(PdfOperator.SetExtGState, ResourceStrings.ResolveString(1898140295), new PdfBasicObject[] { dictionaryName });
                        break;
                    }
                }

                writer.SetGraphicsState(dictionaryName);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetExtGState, new PdfBasicObject[] { dictionaryName });
                break;
        }
    }

    /// <summary>
    /// Uses the stricter CheckSpecialGraphicsState. That check also rejects the operator inside a
    /// text object, or in FixInvalid mode ends the text object first.
    /// </summary>
    public void SaveGraphicsState()
    {
        switch (CheckSpecialGraphicsState())
        {
            case OperationDecision.Execute:
                // The depth is counted so that RestoreGraphicsState and FinishOpenSections can
                // pair Q with it. Path and text matrix memory is cleared so that nothing recorded
                // before q is replayed after it.
                ++saveDepth;
                ResetPathState();
                ResetTextMatrix();
                writer.SaveGraphicsState();
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SaveGraphicsState, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// A Q with no matching q is dropped silently in FixInvalid mode and reported as unpaired
    /// otherwise.
    /// </summary>
    public void RestoreGraphicsState()
    {
        switch (CheckSpecialGraphicsState())
        {
            case OperationDecision.Execute:
                // Example: for q q Q Q Q, the first two Q calls bring saveDepth from 2 to 0 and
                // the third reaches the unpaired branch.
                if (saveDepth > 0)
                {
                    --saveDepth;
                    writer.RestoreGraphicsState();
                    break;
                }

                if (fixMode == ContentFixMode.FixInvalid)
                    break;

                lastDecision = OperationDecision.Report;
                ReportUnpaired(PdfOperator.RestoreGraphicsState, new[] { PdfOperator.SaveGraphicsState });
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.RestoreGraphicsState, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Follows the same placement rules as q: not allowed inside a path or a text object, and in
    /// FixInvalid mode the text object is closed first.
    /// </summary>
    public void ConcatenateMatrix(double a, double b, double c, double d, double e, double f)
    {
        switch (CheckSpecialGraphicsState())
        {
            case OperationDecision.Execute:
                writer.ConcatenateMatrix(a, b, c, d, e, f);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.ConcatMatrix, new PdfBasicObject[] { PdfNumber.Create(a), PdfNumber.Create(b), PdfNumber.Create(c), PdfNumber.Create(d), PdfNumber.Create(e), PdfNumber.Create(f) });
                break;
        }
    }

    /// <summary>
    /// Path start is allowed at page level, and inside a path, where it begins a new subpath. In
    /// FixInvalid mode it closes an open text object first, and after a clip operator it is
    /// postponed like a state operator.
    /// </summary>
    public void MoveTo(double x, double y)
    {
        switch (CheckPathStart())
        {
            case OperationDecision.Execute:
                // Entering a path from page level switches to PathObject and drops the saved text
                // matrix, so a later implicit BT does not restore an old text position.
                if (contentKind == Type3ContentKind.PageDescriptionLevel)
                {
                    contentKind = Type3ContentKind.PathObject;
                    ResetTextMatrix();
                }

                // Sets both the subpath start and the current point; ClosePath later returns the
                // current point to this start.
                subpathStartX = currentX = x;
                subpathStartY = currentY = y;
                writer.MoveTo(x, y);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.MoveTo, new PdfBasicObject[] { PdfNumber.Create(x), PdfNumber.Create(y) });
                break;
        }
    }

    /// <summary>
    /// Needs an open path. In FixInvalid mode, at page level, CheckPathConstruction first inserts a
    /// MoveTo at the tracked point, so a lone l 5 5 with no recorded point becomes m 0 0 l 5 5.
    /// </summary>
    public void LineTo(double x, double y)
    {
        switch (CheckPathConstruction())
        {
            case OperationDecision.Execute:
                // The current point follows each segment end, so an implicit MoveTo can restart
                // from the right place.
                currentX = x;
                currentY = y;
                writer.LineTo(x, y);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.LineTo, new PdfBasicObject[] { PdfNumber.Create(x), PdfNumber.Create(y) });
                break;
        }
    }

    /// <summary>
    /// The current point moves to the curve's end point x3, y3; control points are not tracked.
    /// </summary>
    public void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
    {
        switch (CheckPathConstruction())
        {
            case OperationDecision.Execute:
                currentX = x3;
                currentY = y3;
                writer.CurveTo(x1, y1, x2, y2, x3, y3);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.CurveTo, new PdfBasicObject[] { PdfNumber.Create(x1), PdfNumber.Create(y1), PdfNumber.Create(x2), PdfNumber.Create(y2), PdfNumber.Create(x3), PdfNumber.Create(y3) });
                break;
        }
    }

    /// <summary>
    /// Same handling as CurveTo for the shorter form; only the end point is tracked.
    /// </summary>
    public void CurveToV(double x2, double y2, double x3, double y3)
    {
        switch (CheckPathConstruction())
        {
            case OperationDecision.Execute:
                currentX = x3;
                currentY = y3;
                writer.CurveToV(x2, y2, x3, y3);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.CurveToV, new PdfBasicObject[] { PdfNumber.Create(x2), PdfNumber.Create(y2), PdfNumber.Create(x3), PdfNumber.Create(y3) });
                break;
        }
    }

    /// <summary>
    /// Same handling as CurveToV; the current point becomes x3, y3.
    /// </summary>
    public void CurveToY(double x1, double y1, double x3, double y3)
    {
        switch (CheckPathConstruction())
        {
            case OperationDecision.Execute:
                currentX = x3;
                currentY = y3;
                writer.CurveToY(x1, y1, x3, y3);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.CurveToY, new PdfBasicObject[] { PdfNumber.Create(x1), PdfNumber.Create(y1), PdfNumber.Create(x3), PdfNumber.Create(y3) });
                break;
        }
    }

    /// <summary>
    /// Moves the tracked current point back to the subpath start. That start is null when no MoveTo
    /// or AppendRectangle has run since the last reset.
    /// </summary>
    public void ClosePath()
    {
        switch (CheckPathConstruction())
        {
            case OperationDecision.Execute:
                currentX = subpathStartX;
                currentY = subpathStartY;
                writer.ClosePath();
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.ClosePath, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Starts a path or adds a subpath exactly like MoveTo; the tracked current point and subpath
    /// start become the rectangle's x, y.
    /// </summary>
    public void AppendRectangle(double x, double y, double width, double height)
    {
        switch (CheckPathStart())
        {
            case OperationDecision.Execute:
                if (contentKind == Type3ContentKind.PageDescriptionLevel)
                {
                    contentKind = Type3ContentKind.PathObject;
                    ResetTextMatrix();
                }

                subpathStartX = currentX = x;
                subpathStartY = currentY = y;
                writer.AppendRectangle(x, y, width, height);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.AppendRectangle, new PdfBasicObject[] { PdfNumber.Create(x), PdfNumber.Create(y), PdfNumber.Create(width), PdfNumber.Create(height) });
                break;
        }
    }

    /// <summary>
    /// Painting pattern shared by every operator down to EndPath. Execute returns to page level and
    /// records the operator for Dispose. Postpone means state operators are already queued, so this
    /// operator is appended last and the queue is flushed at once. Any other non-skip decision is
    /// reported directly and never queued.
    /// </summary>
    public void Stroke()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                lastPaintOperator = PdfOperator.StrokePath;
                writer.Stroke();
                break;
            // The enqueue must come before the flush: FlushPendingOperations reads the last queued
            // entry as the painting operator and the one before it as a possible clip.
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.StrokePath, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.StrokePath, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Same painting pattern as Stroke; CloseStrokePath is recorded for Dispose.
    /// </summary>
    public void CloseAndStroke()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                lastPaintOperator = PdfOperator.CloseStrokePath;
                writer.CloseAndStroke();
                break;
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.CloseStrokePath, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.CloseStrokePath, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Same painting pattern as Stroke; FillPath is recorded for Dispose.
    /// </summary>
    public void FillNonZero()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                lastPaintOperator = PdfOperator.FillPath;
                writer.FillNonZero();
                break;
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.FillPath, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.FillPath, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Legacy fill. In FixInvalid mode the modern fill is written and recorded instead, so Dispose
    /// replays FillPath; in other modes the legacy operator is kept and recorded.
    /// </summary>
    [Obsolete("Use f instead.")]
    public void FillNonZeroLegacy()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    lastPaintOperator = PdfOperator.FillPath;
                    writer.FillNonZero();
                    break;
                }

                lastPaintOperator = PdfOperator.FillPathObsolete;
                writer.FillNonZeroLegacy();
                break;
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.FillPathObsolete, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.FillPathObsolete, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Same painting pattern as Stroke with the even-odd fill operator.
    /// </summary>
    public void FillEvenOdd()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                lastPaintOperator = PdfOperator.f_star;
                writer.FillEvenOdd();
                break;
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.f_star, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.f_star, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Same painting pattern as Stroke; FillAndStroke is recorded for Dispose.
    /// </summary>
    public void FillAndStroke()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                lastPaintOperator = PdfOperator.FillAndStroke;
                writer.FillAndStroke();
                break;
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.FillAndStroke, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.FillAndStroke, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Same painting pattern as Stroke with the even-odd fill and stroke operator.
    /// </summary>
    public void FillEvenOddAndStroke()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                lastPaintOperator = PdfOperator.B_star;
                writer.FillEvenOddAndStroke();
                break;
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.B_star, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.B_star, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Same painting pattern as Stroke; CloseFillAndStroke is recorded for Dispose.
    /// </summary>
    public void CloseFillAndStroke()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                lastPaintOperator = PdfOperator.CloseFillAndStroke;
                writer.CloseFillAndStroke();
                break;
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.CloseFillAndStroke, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.CloseFillAndStroke, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Same painting pattern as Stroke with the closing even-odd fill and stroke operator.
    /// </summary>
    public void CloseFillEvenOddAndStroke()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                lastPaintOperator = PdfOperator.b_star;
                writer.CloseFillEvenOddAndStroke();
                break;
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.b_star, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.b_star, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Ends the path without painting. FlushPendingOperations treats EndPath without a preceding
    /// clip as ending without painting.
    /// </summary>
    public void EndPath()
    {
        switch (CheckPathPainting())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.PageDescriptionLevel;
                lastPaintOperator = PdfOperator.EndPath;
                writer.EndPath();
                break;
            case OperationDecision.Postpone:
                Enqueue(PdfOperator.EndPath, Array.Empty<PdfBasicObject>());
                FlushPendingOperations();
                break;
            case OperationDecision.Skip:
                break;
            default:
                ReportInvalidPosition(PdfOperator.EndPath, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Clipping is allowed only directly inside a path. A second clip (state ClippingPathObject) is
    /// dropped or reported. After execution the state is ClippingPathObject, which still requires a
    /// painting operator to finish.
    /// </summary>
    public void ClipNonZero()
    {
        switch (CheckClipping())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.ClippingPathObject;
                // Remembered so that Dispose can reapply it if the content ends with a path still
                // open.
                lastClipOperator = PdfOperator.ClipNonZero;
                writer.ClipNonZero();
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.ClipNonZero, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Same as ClipNonZero with the even-odd clip operator.
    /// </summary>
    public void ClipEvenOdd()
    {
        switch (CheckClipping())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.ClippingPathObject;
                lastClipOperator = PdfOperator.W_star;
                writer.ClipEvenOdd();
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.W_star, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// BT is allowed wherever q is; a nested BT inside a text object is dropped in FixInvalid mode
    /// or reported. Entering text clears the remembered path state.
    /// </summary>
    public void BeginText()
    {
        switch (CheckTextBegin())
        {
            case OperationDecision.Execute:
                contentKind = Type3ContentKind.TextObject;
                ResetPathState();
                writer.BeginText();
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.BeginText, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Marked content sections opened inside the text object are closed first, while contentKind is
    /// still TextObject, so EndMarkedContent also decrements textMarkedContentDepth. After the
    /// switch to page level these sections could no longer be matched as text-local.
    /// </summary>
    public void EndText()
    {
        switch (CheckTextEnd())
        {
            case OperationDecision.Execute:
                while (textMarkedContentDepth > 0)
                    EndMarkedContent();

                // Captured before the state leaves the text object; it stays null when no graphics
                // object was supplied.
                lastTextMatrix = graphicsObject?.GetMatrix();
                contentKind = Type3ContentKind.PageDescriptionLevel;
                writer.EndText();
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.EndText, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Text state operators use CheckGeneralState, so they are accepted at page level as well as
    /// inside text, and are postponed inside a path like other state operators.
    /// </summary>
    public void SetCharacterSpacing(double charSpacing)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetCharacterSpacing(charSpacing);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetCharSpacing, new PdfBasicObject[] { PdfNumber.Create(charSpacing) });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetCharacterSpacing.
    /// </summary>
    public void SetWordSpacing(double wordSpacing)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetWordSpacing(wordSpacing);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetWordSpacing, new PdfBasicObject[] { PdfNumber.Create(wordSpacing) });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetCharacterSpacing.
    /// </summary>
    public void SetHorizontalScaling(double scale)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetHorizontalScaling(scale);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetHorizontalScale, new PdfBasicObject[] { PdfNumber.Create(scale) });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetCharacterSpacing.
    /// </summary>
    public void SetLeading(double leading)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetLeading(leading);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetTextLeading, new PdfBasicObject[] { PdfNumber.Create(leading) });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetCharacterSpacing; the font name and size are queued together.
    /// </summary>
    public void SetFont(PdfName fontName, double fontSize)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetFont(fontName, fontSize);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetFont, new PdfBasicObject[] { fontName, PdfNumber.Create(fontSize) });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetCharacterSpacing, with the mode wrapped as PdfInteger.
    /// </summary>
    public void SetTextRenderingMode(int renderingMode)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetTextRenderingMode(renderingMode);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetTextRenderMode, new PdfBasicObject[] { PdfInteger.Create(renderingMode) });
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetCharacterSpacing.
    /// </summary>
    public void SetTextRise(double rise)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.SetTextRise(rise);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetTextRise, new PdfBasicObject[] { PdfNumber.Create(rise) });
                break;
        }
    }

    /// <summary>
    /// Text positioning uses CheckTextOperator(false). In FixInvalid mode at page level it opens BT
    /// automatically but never restores the saved text matrix, because these operators set the
    /// position themselves.
    /// </summary>
    public void MoveTextPosition(double tx, double ty)
    {
        switch (CheckTextOperator(false))
        {
            case OperationDecision.Execute:
                writer.MoveTextPosition(tx, ty);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.MoveTextPosition, new PdfBasicObject[] { PdfNumber.Create(tx), PdfNumber.Create(ty) });
                break;
        }
    }

    /// <summary>
    /// Same handling as MoveTextPosition.
    /// </summary>
    public void MoveTextPositionAndSetLeading(double tx, double ty)
    {
        switch (CheckTextOperator(false))
        {
            case OperationDecision.Execute:
                writer.MoveTextPositionAndSetLeading(tx, ty);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.MoveTextSetLeading, new PdfBasicObject[] { PdfNumber.Create(tx), PdfNumber.Create(ty) });
                break;
        }
    }

    /// <summary>
    /// Same handling as MoveTextPosition; no saved matrix is restored before an explicit Tm.
    /// </summary>
    public void SetTextMatrix(double a, double b, double c, double d, double e, double f)
    {
        switch (CheckTextOperator(false))
        {
            case OperationDecision.Execute:
                writer.SetTextMatrix(a, b, c, d, e, f);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetTextMatrix, new PdfBasicObject[] { PdfNumber.Create(a), PdfNumber.Create(b), PdfNumber.Create(c), PdfNumber.Create(d), PdfNumber.Create(e), PdfNumber.Create(f) });
                break;
        }
    }

    /// <summary>
    /// Same handling as MoveTextPosition; the operator has no operands.
    /// </summary>
    public void NextLine()
    {
        switch (CheckTextOperator(false))
        {
            case OperationDecision.Execute:
                writer.NextLine();
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.T_star, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// Text-showing operators pass true, so an automatic BT also restores the position saved at the
    /// previous ET. Example: after an ET whose matrix was a translation by 100, 700, a stray Tj
    /// becomes BT 100 700 Td Tj.
    /// </summary>
    public void ShowText(PdfString text)
    {
        switch (CheckTextOperator(true))
        {
            case OperationDecision.Execute:
                writer.ShowText(text);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.ShowText, new PdfBasicObject[] { text });
                break;
        }
    }

    /// <summary>
    /// Same handling as ShowText, including restoring the saved position.
    /// </summary>
    public void ShowTextNextLine(PdfString text)
    {
        switch (CheckTextOperator(true))
        {
            case OperationDecision.Execute:
                writer.ShowTextNextLine(text);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator._apos, new PdfBasicObject[] { text });
                break;
        }
    }

    /// <summary>
    /// Same handling as ShowText; the two spacing values are queued before the string in operator
    /// order.
    /// </summary>
    public void ShowTextNextLineWithSpacing(double wordSpacing, double charSpacing, PdfString text)
    {
        switch (CheckTextOperator(true))
        {
            case OperationDecision.Execute:
                writer.ShowTextNextLineWithSpacing(wordSpacing, charSpacing, text);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator._quot, new PdfBasicObject[] { PdfNumber.Create(wordSpacing), PdfNumber.Create(charSpacing), text });
                break;
        }
    }

    /// <summary>
    /// Same handling as ShowText.
    /// </summary>
    public void ShowTextArray(PdfArray array)
    {
        switch (CheckTextOperator(true))
        {
            case OperationDecision.Execute:
                writer.ShowTextArray(array);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.ShowTextArray, new PdfBasicObject[] { array });
                break;
        }
    }

    /// <summary>
    /// Glyph metric operator, valid only while contentKind is Type3FontHeader. Executing it ends
    /// the header and moves to page level. It is accepted directly only for colored content.
    /// </summary>
    public void SetGlyphWidth(double wx, double wy)
    {
        switch (CheckGlyphMetrics())
        {
            case OperationDecision.Execute:
                if (isColored)
                {
                    contentKind = Type3ContentKind.PageDescriptionLevel;
                    writer.SetGlyphWidth(wx, wy);
                    break;
                }

                // In FixInvalid mode a mismatch switches the writer to colored mode, so color
                // operators are accepted from here on.
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    isColored = true;
                    contentKind = Type3ContentKind.PageDescriptionLevel;
                    writer.SetGlyphWidth(wx, wy);
                    break;
                }

                lastDecision = OperationDecision.Report;
                ReportNotAllowed(PdfOperator.SetGlyphWidth, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy) });
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetGlyphWidth, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy) });
                break;
        }
    }

    /// <summary>
    /// Counterpart of SetGlyphWidth for uncolored content. In FixInvalid mode a mismatch sets
    /// isColored to false, after which color operators are dropped.
    /// </summary>
    public void SetGlyphWidthAndBox(double wx, double wy, double llx, double lly, double urx, double ury)
    {
        switch (CheckGlyphMetrics())
        {
            case OperationDecision.Execute:
                if (!isColored)
                {
                    contentKind = Type3ContentKind.PageDescriptionLevel;
                    writer.SetGlyphWidthAndBox(wx, wy, llx, lly, urx, ury);
                    break;
                }

                if (fixMode == ContentFixMode.FixInvalid)
                {
                    isColored = false;
                    contentKind = Type3ContentKind.PageDescriptionLevel;
                    writer.SetGlyphWidthAndBox(wx, wy, llx, lly, urx, ury);
                    break;
                }

                lastDecision = OperationDecision.Report;
                ReportNotAllowed(PdfOperator.SetGlyphWidthBBox, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury) });
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetGlyphWidthBBox, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury) });
                break;
        }
    }

    /// <summary>
    /// Color setters follow SetRenderingIntent: first the position check, then the color check. In
    /// uncolored content FixInvalid drops them silently and the other modes report them as not
    /// allowed.
    /// </summary>
    public void SetStrokeColorSpace(PdfName colorSpace)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetStrokeColorSpace(colorSpace);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetStrokeColorSpace, new PdfBasicObject[] { colorSpace });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetStrokeColorSpace, new PdfBasicObject[] { colorSpace });
                break;
        }
    }

    /// <summary>
    /// Same two-step check as SetStrokeColorSpace.
    /// </summary>
    public void SetFillColorSpace(PdfName colorSpace)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetFillColorSpace(colorSpace);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetFillColorSpace, new PdfBasicObject[] { colorSpace });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetFillColorSpace, new PdfBasicObject[] { colorSpace });
                break;
        }
    }

    /// <summary>
    /// Same two-step check; the component list is turned into PDF numbers by
    /// PdfOperandList.CreateNumbers only when the operator has to be queued or reported.
    /// </summary>
    public void SetStrokeColor(IList<double> colorComponents)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetStrokeColor(colorComponents);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetStrokeColor, PdfOperandList.CreateNumbers(colorComponents));
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetStrokeColor, PdfOperandList.CreateNumbers(colorComponents));
                break;
        }
    }

    /// <summary>
    /// Same two-step check; the pattern name follows the numeric components through
    /// CreateNumbersWithName.
    /// </summary>
    public void SetStrokePatternColor(IList<double> colorComponents, PdfName patternName)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetStrokePatternColor(colorComponents, patternName);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetStrokeColorN, PdfOperandList.CreateNumbersWithName(colorComponents, patternName));
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetStrokeColorN, PdfOperandList.CreateNumbersWithName(colorComponents, patternName));
                break;
        }
    }

    /// <summary>
    /// Same two-step check as SetStrokeColor.
    /// </summary>
    public void SetFillColor(IList<double> colorComponents)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetFillColor(colorComponents);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetFillColor, PdfOperandList.CreateNumbers(colorComponents));
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetFillColor, PdfOperandList.CreateNumbers(colorComponents));
                break;
        }
    }

    /// <summary>
    /// Same two-step check as SetStrokePatternColor.
    /// </summary>
    public void SetFillPatternColor(IList<double> colorComponents, PdfName patternName)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetFillPatternColor(colorComponents, patternName);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetFillColorN, PdfOperandList.CreateNumbersWithName(colorComponents, patternName));
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetFillColorN, PdfOperandList.CreateNumbersWithName(colorComponents, patternName));
                break;
        }
    }

    /// <summary>
    /// Same two-step check as SetStrokeColorSpace.
    /// </summary>
    public void SetGrayStroke(double gray)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetGrayStroke(gray);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetGrayStroke, new PdfBasicObject[] { PdfNumber.Create(gray) });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetGrayStroke, new PdfBasicObject[] { PdfNumber.Create(gray) });
                break;
        }
    }

    /// <summary>
    /// Same two-step check as SetStrokeColorSpace.
    /// </summary>
    public void SetGrayFill(double gray)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetGrayFill(gray);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetGrayFill, new PdfBasicObject[] { PdfNumber.Create(gray) });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetGrayFill, new PdfBasicObject[] { PdfNumber.Create(gray) });
                break;
        }
    }

    /// <summary>
    /// Same two-step check; the three components are wrapped only when queued or reported.
    /// </summary>
    public void SetRgbStroke(double r, double g, double b)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetRgbStroke(r, g, b);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetRgbStroke, new PdfBasicObject[] { PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b) });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetRgbStroke, new PdfBasicObject[] { PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b) });
                break;
        }
    }

    /// <summary>
    /// Same two-step check as SetRgbStroke.
    /// </summary>
    public void SetRgbFill(double r, double g, double b)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetRgbFill(r, g, b);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetRgbFill, new PdfBasicObject[] { PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b) });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetRgbFill, new PdfBasicObject[] { PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b) });
                break;
        }
    }

    /// <summary>
    /// Same two-step check; the four components are wrapped only when queued or reported.
    /// </summary>
    public void SetCmykStroke(double c, double m, double y, double k)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetCmykStroke(c, m, y, k);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetCmykStroke, new PdfBasicObject[] { PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k) });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetCmykStroke, new PdfBasicObject[] { PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k) });
                break;
        }
    }

    /// <summary>
    /// Same two-step check as SetCmykStroke.
    /// </summary>
    public void SetCmykFill(double c, double m, double y, double k)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        writer.SetCmykFill(c, m, y, k);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.SetCmykFill, new PdfBasicObject[] { PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k) });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.SetCmykFill, new PdfBasicObject[] { PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k) });
                break;
        }
    }

    /// <summary>
    /// Uses the stricter CheckSpecialGraphicsState and then the color check, and is queued and
    /// reported under ShadeFill. When it executes, path and text matrix memory is cleared.
    /// </summary>
    public void PaintXObject(PdfName shadingName)
    {
        switch (CheckSpecialGraphicsState())
        {
            case OperationDecision.Execute:
                switch (CheckColorAllowed())
                {
                    case OperationDecision.Execute:
                        ResetPathState();
                        ResetTextMatrix();
                        writer.PaintXObject(shadingName);
                        break;
                    case OperationDecision.Skip:
                        break;
                    default:
                        ReportNotAllowed(PdfOperator.ShadeFill, new PdfBasicObject[] { shadingName });
                        break;
                }

                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.ShadeFill, new PdfBasicObject[] { shadingName });
                break;
        }
    }

    /// <summary>
    /// Goes through the q-level check. In uncolored content, an image found under this name in
    /// catalog.GetImages() whose ImageMask is false is refused: dropped in FixInvalid mode,
    /// reported under PaintXObject otherwise. Names that are not found, and image masks, pass.
    /// </summary>
    public void BeginMarkedContent(PdfName xobjectName)
    {
        switch (CheckSpecialGraphicsState())
        {
            case OperationDecision.Execute:
                if (!isColored)
                {
                    // The as cast yields null for entries that are not PdfImage, and those entries
                    // are then allowed.
                    PdfImage image = catalog.GetImages().Lookup(xobjectName, 0, out _) as PdfImage;
                    if (image != null && !image.ImageMask)
                    {
                        if (fixMode == ContentFixMode.FixInvalid)
                            break;

                        lastDecision = OperationDecision.Report;
                        ReportNotAllowed(PdfOperator.PaintXObject, new PdfBasicObject[] { xobjectName });
                        break;
                    }
                }

                ResetPathState();
                ResetTextMatrix();
                writer.BeginMarkedContent(xobjectName);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.PaintXObject, new PdfBasicObject[] { xobjectName });
                break;
        }
    }

    /// <summary>
    /// Does not change markedContentDepth; only the two DrawMarkedContentPoint methods open counted
    /// sections.
    /// </summary>
    public void BeginMarkedContentSequence(PdfName tag)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.BeginMarkedContentSequence(tag);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.MarkedPoint, new PdfBasicObject[] { tag });
                break;
        }
    }

    /// <summary>
    /// Same handling as BeginMarkedContentSequence; tag and properties are queued together.
    /// </summary>
    public void BeginMarkedContentWithProperties(PdfName tag, PdfBasicObject properties)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                writer.BeginMarkedContentWithProperties(tag, properties);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.MarkedPointProperties, new PdfBasicObject[] { tag, properties });
                break;
        }
    }

    /// <summary>
    /// Opens a counted section. markedContentDepth always rises, and textMarkedContentDepth rises
    /// too when inside a text object, so EndText can close the text-local sections before ET.
    /// </summary>
    public void DrawMarkedContentPoint(PdfName tag)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                ++markedContentDepth;
                if (contentKind == Type3ContentKind.TextObject)
                    ++textMarkedContentDepth;
                writer.DrawMarkedContentPoint(tag);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.BeginMarkedContent, new PdfBasicObject[] { tag });
                break;
        }
    }

    /// <summary>
    /// Same counting as DrawMarkedContentPoint.
    /// </summary>
    public void DrawMarkedContentPointWithProperties(PdfName tag, PdfBasicObject properties)
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                ++markedContentDepth;
                if (contentKind == Type3ContentKind.TextObject)
                    ++textMarkedContentDepth;
                writer.DrawMarkedContentPointWithProperties(tag, properties);
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.BeginMarkedContentProperties, new PdfBasicObject[] { tag, properties });
                break;
        }
    }

    /// <summary>
    /// Inside a text object only sections opened in that text object may be closed; an end there
    /// while textMarkedContentDepth is zero is unpaired, even if outer sections are open. Outside
    /// text any open section may be closed. Example: a section opened at page level, then BT, then
    /// this call, takes the unpaired branch.
    /// </summary>
    public void EndMarkedContent()
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                if (markedContentDepth > 0)
                {
                    if (contentKind == Type3ContentKind.TextObject)
                    {
                        if (textMarkedContentDepth > 0)
                        {
                            --markedContentDepth;
                            --textMarkedContentDepth;
                            writer.EndMarkedContent();
                            break;
                        }

                        if (fixMode == ContentFixMode.FixInvalid)
                            break;

                        lastDecision = OperationDecision.Report;
                        ReportUnpaired(PdfOperator.EndMarkedContent, new[] { PdfOperator.BeginMarkedContent, PdfOperator.BeginMarkedContentProperties });
                        break;
                    }

                    --markedContentDepth;
                    writer.EndMarkedContent();
                    break;
                }

                if (fixMode == ContentFixMode.FixInvalid)
                    break;

                lastDecision = OperationDecision.Report;
                ReportUnpaired(PdfOperator.EndMarkedContent, new[] { PdfOperator.BeginMarkedContent, PdfOperator.BeginMarkedContentProperties });
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.EndMarkedContent, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// BX is counted. It is refused only before the glyph header, and unlike state operators it
    /// does not start postponement when a path is open.
    /// </summary>
    public void BeginCompatibilitySection()
    {
        switch (CheckCompatibilityBegin())
        {
            case OperationDecision.Execute:
                ++compatibilityDepth;
                writer.BeginCompatibilitySection();
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.BeginCompatibility, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// EX uses CheckGeneralState, so it is postponed inside a path; an unpaired EX is dropped or
    /// reported in the same way as Q.
    /// </summary>
    public void EndCompatibilitySection()
    {
        switch (CheckGeneralState())
        {
            case OperationDecision.Execute:
                if (compatibilityDepth > 0)
                {
                    --compatibilityDepth;
                    writer.EndCompatibilitySection();
                    break;
                }

                if (fixMode == ContentFixMode.FixInvalid)
                    break;

                lastDecision = OperationDecision.Report;
                ReportUnpaired(PdfOperator.EndCompatibility, new[] { PdfOperator.BeginCompatibility });
                break;
            case OperationDecision.Skip:
                break;
            default:
                EnqueueOrReport(PdfOperator.EndCompatibility, Array.Empty<PdfBasicObject>());
                break;
        }
    }

    /// <summary>
    /// The event members and subscriptions below forward straight to the inner writer without any
    /// checks.
    /// </summary>
    public PdfStreamSegment Events => writer.Events;

    public void SubscribeStateChanged(EventHandler<ContentEventArgs> handler) => writer.SubscribeStateChanged(handler);

    public void UnsubscribeStateChanged(EventHandler<ContentEventArgs> handler) => writer.UnsubscribeStateChanged(handler);

    public void SubscribeClosed(EventHandler handler) => writer.SubscribeClosed(handler);

    public void UnsubscribeClosed(EventHandler handler) => writer.UnsubscribeClosed(handler);

    /// <summary>
    /// Forwards whatever the fix mode is; the private overload further down chooses between
    /// forwarding and throwing.
    /// </summary>
    public void ReportError(TypedValueChain operation, NamedReference reference)
    {
        writer.ReportError(operation, reference);
    }

    /// <summary>
    /// Objects are registered only inside a BX section; elsewhere the call returns silently without
    /// any report. When an object is registered, path and text matrix memory is cleared as for q.
    /// </summary>
    public void RegisterObject(string name, PdfOperandList operands)
    {
        if (CheckCompatibilitySection() != OperationDecision.Execute)
            return;

        ResetPathState();
        ResetTextMatrix();
        writer.RegisterObject(name, operands);
    }

    /// <summary>
    /// Forwards directly; the end-of-content repairs and reports run only in Dispose.
    /// </summary>
    public void Finish()
    {
        writer.Finish();
    }

    /// <summary>
    /// Comments bypass all checks.
    /// </summary>
    public void WriteComment(string comment)
    {
        writer.WriteComment(comment);
    }

    /// <summary>
    /// Closes everything still open, in order: a postponed path, then the construct for the current
    /// content kind, then the nested sections, and finally the inner writer.
    /// </summary>
    public void Dispose()
    {
        if (disposed)
            return;

        // Set before any repair work, so the closing work runs at most once.
        disposed = true;

        // Each pass hands OperatorDispatch, with this writer as target, a clip (only when one was
        // recorded and the path is not already clipped) and then a painting operator. The loop
        // continues until a flush clears pathPending.
        while (pathPending)
        {
            if (contentKind != Type3ContentKind.ClippingPathObject && lastClipOperator.HasValue)
                OperatorDispatch.ApplyOperator(this, lastClipOperator.Value);

            OperatorDispatch.ApplyOperator(this, lastPaintOperator.GetValueOrDefault(PdfOperator.EndPath));
        }

        // After a flush the state is normally page level; the cases below finish whatever
        // construct is still open.
        switch (contentKind)
        {
            // The header was never written. FixInvalid writes zero metrics; otherwise the glyph
            // metric operator that matches isColored is reported as missing.
            case Type3ContentKind.Type3FontHeader:
                if (fixMode == ContentFixMode.FixInvalid)
                    WriteGlyphHeader();
                else
                    ReportMissing(isColored ? PdfOperator.SetGlyphWidth : PdfOperator.SetGlyphWidthBBox);
                break;

            // An open text object is closed through EndText, which also ends text-local marked
            // content; otherwise a missing ET is reported.
            case Type3ContentKind.TextObject:
                if (fixMode == ContentFixMode.FixInvalid)
                    EndText();
                else
                    ReportMissing(PdfOperator.EndText);
                break;

            // Open path. FixInvalid replays the last clip, if any, and the last paint, defaulting
            // to EndPath. For example, content that ends in m l after an earlier path painted with
            // f is finished with f.
            case Type3ContentKind.PathObject:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    if (lastClipOperator.HasValue)
                        OperatorDispatch.ApplyOperator(this, lastClipOperator.Value);

                    OperatorDispatch.ApplyOperator(this, lastPaintOperator.GetValueOrDefault(PdfOperator.EndPath));
                }
                else
                {
                    ReportMissing(lastPaintOperator.GetValueOrDefault(PdfOperator.EndPath));
                }

                break;

            // The path is already clipped, so only a painting operator is still needed.
            case Type3ContentKind.ClippingPathObject:
                if (fixMode == ContentFixMode.FixInvalid)
                    OperatorDispatch.ApplyOperator(this, lastPaintOperator.GetValueOrDefault(PdfOperator.EndPath));
                else
                    ReportMissing(lastPaintOperator.GetValueOrDefault(PdfOperator.EndPath));
                break;
        }

        // Nested sections are closed after the path or text, so the closing operators are accepted
        // at page level; then the inner writer is disposed.
        FinishOpenSections();
        writer.Dispose();
    }

    /// <summary>
    /// Order is q levels, then marked content, then BX. FixInvalid closes each level one by one
    /// through the public methods. Other modes report one missing operator per kind regardless of
    /// depth, so saveDepth 3 gives a single missing Q report.
    /// </summary>
    private void FinishOpenSections()
    {
        if (saveDepth > 0)
        {
            if (fixMode == ContentFixMode.FixInvalid)
            {
                while (saveDepth > 0)
                    RestoreGraphicsState();
            }
            else
            {
                ReportMissing(PdfOperator.RestoreGraphicsState);
            }
        }

        if (markedContentDepth > 0)
        {
            if (fixMode == ContentFixMode.FixInvalid)
            {
                while (markedContentDepth > 0)
                    EndMarkedContent();
            }
            else
            {
                ReportMissing(PdfOperator.EndMarkedContent);
            }
        }

        if (compatibilityDepth > 0)
        {
            if (fixMode == ContentFixMode.FixInvalid)
            {
                while (compatibilityDepth > 0)
                    EndCompatibilitySection();
            }
            else
            {
                ReportMissing(PdfOperator.EndCompatibility);
            }
        }
    }

    /// <summary>
    /// Forgets the current point, the subpath start and the remembered clip and paint operators.
    /// Called when the path context ends: q, BT, the XObject and marked content operators, and
    /// RegisterObject.
    /// </summary>
    private void ResetPathState()
    {
        subpathStartX = subpathStartY = currentX = currentY = null;
        lastClipOperator = lastPaintOperator = null;
    }

    /// <summary>
    /// Drops only the matrix saved at the last ET, whenever a later operator would make it stale.
    /// </summary>
    private void ResetTextMatrix()
    {
        lastTextMatrix = null;
    }

    /// <summary>
    /// Replays the queue: the clip if it is second to last, then the painting operator, then the
    /// postponed operators in call order. Example: a queue [w 2, W, n] runs W, then n, then w 2.
    /// </summary>
    private void FlushPendingOperations()
    {
        // Cleared before the replay, so the replayed operators take their Execute branches instead
        // of being postponed again.
        pathPending = false;

        // The queue is snapshotted and then cleared, so operators enqueued during the replay do
        // not mix with this batch.
        var operations = pendingOperations.ToArray();
        var count = operations.Length;
        pendingOperations.Clear();

        bool wasClosed = false;
        bool endedWithoutPainting = true;
        // The graphics object's closed flag is saved and forced to false for the replay. It is
        // restored only when the path was actually painted or clipped.
        if (graphicsObject != null)
        {
            wasClosed = graphicsObject.IsClosed();
            graphicsObject.SetClosed(false);
        }

        if (operations.Length > 1)
        {
            // Only the entry just before the painting operator is checked for a clip; clip
            // operators queued earlier stay among the ordinary operators.
            var clipOperator = operations[operations.Length - 2].GetHead();
            if (clipOperator == PdfOperator.ClipNonZero || clipOperator == PdfOperator.W_star)
            {
                OperatorDispatch.ApplyOperator(this, clipOperator);
                --count;
                endedWithoutPainting = false;
            }
        }

        // The queue is never empty here, because every caller enqueues a painting operator just
        // before flushing.
        var paintOperator = operations[operations.Length - 1].GetHead();
        OperatorDispatch.ApplyOperator(this, paintOperator);
        --count;
        // Ending with EndPath and no clip counts as ending without painting.
        if (paintOperator != PdfOperator.EndPath)
            endedWithoutPainting = false;

        // count now excludes the trailing clip and paint, so only the postponed operators are
        // replayed.
        OperatorDispatch.ApplyOperations(this, operations, count);

        // After a real paint or clip, the path content, when present, receives the graphics
        // object's path style.
        if (graphicsObject != null && !endedWithoutPainting)
        {
            PdfPathContent pathContent = graphicsObject.GetPathContent();
            if (pathContent != null)
                pathContent.GraphicsState = graphicsObject.GetPathStyle();

            graphicsObject.SetClosed(wasClosed);
        }
    }

    /// <summary>
    /// Rule for state operators: allowed at page level and inside text. Inside a path or clip they
    /// are reported, or in FixInvalid mode they start postponement. A pending header is written
    /// first in FixInvalid mode.
    /// </summary>
    OperationDecision CheckGeneralState()
    {
        // Once postponement has started, every later operator is queued until a painting operator
        // flushes.
        if (pathPending)
            return OperationDecision.Postpone;

        switch (contentKind)
        {
            case Type3ContentKind.Type3FontHeader:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    WriteGlyphHeader();
                    break;
                }

                return OperationDecision.Report;

            case Type3ContentKind.PathObject:
            case Type3ContentKind.ClippingPathObject:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    pathPending = true;
                    return OperationDecision.Postpone;
                }

                return OperationDecision.Report;
        }

        return OperationDecision.Execute;
    }

    /// <summary>
    /// Like CheckGeneralState, except that text objects are also invalid; FixInvalid ends the text
    /// object and then allows the operator.
    /// </summary>
    OperationDecision CheckSpecialGraphicsState()
    {
        if (pathPending)
            return OperationDecision.Postpone;

        switch (contentKind)
        {
            case Type3ContentKind.Type3FontHeader:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    WriteGlyphHeader();
                    break;
                }

                return OperationDecision.Report;

            case Type3ContentKind.PathObject:
            case Type3ContentKind.ClippingPathObject:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    pathPending = true;
                    return OperationDecision.Postpone;
                }

                return OperationDecision.Report;

            case Type3ContentKind.TextObject:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    EndText();
                    break;
                }

                return OperationDecision.Report;
        }

        return OperationDecision.Execute;
    }

    /// <summary>
    /// Path start: PathObject falls through to Execute as a new subpath, while ClippingPathObject
    /// postpones because that path already has its clip.
    /// </summary>
    OperationDecision CheckPathStart()
    {
        if (pathPending)
            return OperationDecision.Postpone;

        switch (contentKind)
        {
            case Type3ContentKind.Type3FontHeader:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    WriteGlyphHeader();
                    break;
                }

                return OperationDecision.Report;

            case Type3ContentKind.ClippingPathObject:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    pathPending = true;
                    return OperationDecision.Postpone;
                }

                return OperationDecision.Report;

            case Type3ContentKind.TextObject:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    EndText();
                    break;
                }

                return OperationDecision.Report;
        }

        return OperationDecision.Execute;
    }

    /// <summary>
    /// Needs an open PathObject. At page level, and after a header has been written or a text
    /// object closed, FixInvalid starts one with MoveTo at the last tracked point, which defaults
    /// to 0, 0.
    /// </summary>
    OperationDecision CheckPathConstruction()
    {
        if (pathPending)
            return OperationDecision.Postpone;

        switch (contentKind)
        {
            case Type3ContentKind.Type3FontHeader:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    WriteGlyphHeader();
                    // The goto reuses the page-level branch, so the implicit MoveTo also runs.
                    goto case Type3ContentKind.PageDescriptionLevel;
                }

                return OperationDecision.Report;

            case Type3ContentKind.ClippingPathObject:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    pathPending = true;
                    return OperationDecision.Postpone;
                }

                return OperationDecision.Report;

            case Type3ContentKind.TextObject:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    EndText();
                    goto case Type3ContentKind.PageDescriptionLevel;
                }

                return OperationDecision.Report;

            case Type3ContentKind.PageDescriptionLevel:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    // MoveTo switches contentKind to PathObject, so the caller's operator then
                    // runs inside a path.
                    MoveTo(currentX.GetValueOrDefault(), currentY.GetValueOrDefault());
                    break;
                }

                return OperationDecision.Report;
        }

        return OperationDecision.Execute;
    }

    /// <summary>
    /// Painting is valid only in PathObject or ClippingPathObject. With no path there is nothing to
    /// paint, so FixInvalid drops the operator.
    /// </summary>
    OperationDecision CheckPathPainting()
    {
        if (pathPending)
            return OperationDecision.Postpone;

        switch (contentKind)
        {
            case Type3ContentKind.Type3FontHeader:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    WriteGlyphHeader();
                    goto case Type3ContentKind.PageDescriptionLevel;
                }

                return OperationDecision.Report;

            case Type3ContentKind.PageDescriptionLevel:
            case Type3ContentKind.TextObject:
                return fixMode == ContentFixMode.FixInvalid ? OperationDecision.Skip : OperationDecision.Report;

            default:
                return OperationDecision.Execute;
        }
    }

    /// <summary>
    /// Clipping is executed only directly in PathObject; every other state drops or reports it.
    /// </summary>
    OperationDecision CheckClipping()
    {
        if (pathPending)
            return OperationDecision.Postpone;

        switch (contentKind)
        {
            case Type3ContentKind.Type3FontHeader:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    WriteGlyphHeader();
                    goto case Type3ContentKind.PageDescriptionLevel;
                }

                return OperationDecision.Report;

            case Type3ContentKind.PageDescriptionLevel:
            case Type3ContentKind.TextObject:
            case Type3ContentKind.ClippingPathObject:
                return fixMode == ContentFixMode.FixInvalid ? OperationDecision.Skip : OperationDecision.Report;

            default:
                return OperationDecision.Execute;
        }
    }

    /// <summary>
    /// A nested BT inside text is dropped or reported; elsewhere the q rules apply through
    /// CheckSpecialGraphicsState, which also performs the pathPending check.
    /// </summary>
    OperationDecision CheckTextBegin()
    {
        if (contentKind == Type3ContentKind.TextObject)
        {
            if (pathPending)
                return OperationDecision.Postpone;

            return fixMode == ContentFixMode.FixInvalid ? OperationDecision.Skip : OperationDecision.Report;
        }

        return CheckSpecialGraphicsState();
    }

    /// <summary>
    /// ET is valid only in a text object. In FixInvalid mode an ET before the header writes the
    /// header but still drops the ET, since no text object is open.
    /// </summary>
    OperationDecision CheckTextEnd()
    {
        if (pathPending)
            return OperationDecision.Postpone;

        switch (contentKind)
        {
            case Type3ContentKind.Type3FontHeader:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    WriteGlyphHeader();
                    return OperationDecision.Skip;
                }

                return OperationDecision.Report;

            case Type3ContentKind.TextObject:
                return OperationDecision.Execute;

            default:
                return fixMode == ContentFixMode.FixInvalid ? OperationDecision.Skip : OperationDecision.Report;
        }
    }

    /// <summary>
    /// Text operators need a text object. At page level FixInvalid opens one through BeginText; for
    /// text-showing operators it then restores the saved matrix, turning a pure translation into Td
    /// and any other non-identity matrix into Tm, and adding nothing for identity.
    /// </summary>
    OperationDecision CheckTextOperator(bool showsText)
    {
        if (pathPending)
            return OperationDecision.Postpone;

        switch (contentKind)
        {
            case Type3ContentKind.Type3FontHeader:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    WriteGlyphHeader();
                    // The header is written, and then the page-level branch opens BT.
                    goto case Type3ContentKind.PageDescriptionLevel;
                }

                return OperationDecision.Report;

            // Text operators inside a path are treated like state operators: postponed until the
            // path is painted, or reported.
            case Type3ContentKind.PathObject:
            case Type3ContentKind.ClippingPathObject:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    pathPending = true;
                    return OperationDecision.Postpone;
                }

                return OperationDecision.Report;

            case Type3ContentKind.PageDescriptionLevel:
                if (fixMode == ContentFixMode.FixInvalid)
                {
                    BeginText();
                    if (showsText && lastTextMatrix.HasValue)
                    {
                        PdfMatrix matrix = lastTextMatrix.Value;
                        // The Tm operands a b c d e f are taken as scaleX, skewY, skewX, scaleY,
                        // offsetX, offsetY.
                        MatrixKind kind = matrix.matrixKind;
                        if (kind != MatrixKind.Identity)
                        {
                            if (kind == MatrixKind.Translation)
                                MoveTextPosition(matrix.offsetX, matrix.offsetY);
                            else
                                SetTextMatrix(matrix.scaleX, matrix.skewY, matrix.skewX, matrix.scaleY, matrix.offsetX, matrix.offsetY);
                        }
                    }

                    break;
                }

                return OperationDecision.Report;
        }

        return OperationDecision.Execute;
    }

    /// <summary>
    /// Glyph metrics are accepted only in the header state; anywhere else they are dropped or
    /// reported.
    /// </summary>
    OperationDecision CheckGlyphMetrics()
    {
        if (pathPending)
            return OperationDecision.Postpone;

        if (contentKind != Type3ContentKind.Type3FontHeader)
            return fixMode == ContentFixMode.FixInvalid ? OperationDecision.Skip : OperationDecision.Report;

        return OperationDecision.Execute;
    }

    /// <summary>
    /// Only the header state is checked; an open path does not trigger postponement here.
    /// </summary>
    OperationDecision CheckCompatibilityBegin()
    {
        if (pathPending)
            return OperationDecision.Postpone;

        if (contentKind == Type3ContentKind.Type3FontHeader)
        {
            if (fixMode == ContentFixMode.FixInvalid)
                WriteGlyphHeader();
            else
                return OperationDecision.Report;
        }

        return OperationDecision.Execute;
    }

    /// <summary>
    /// Returns Execute only inside at least one open BX section; RegisterObject ignores the Skip
    /// result silently.
    /// </summary>
    OperationDecision CheckCompatibilitySection()
    {
        return compatibilityDepth <= 0 ? OperationDecision.Skip : OperationDecision.Execute;
    }

    /// <summary>
    /// The result is also stored in lastDecision. Colored content always allows color; uncolored
    /// content drops it in FixInvalid mode and reports it otherwise.
    /// </summary>
    OperationDecision CheckColorAllowed()
    {
        if (isColored)
            return lastDecision = OperationDecision.Execute;

        if (fixMode == ContentFixMode.FixInvalid)
            return lastDecision = OperationDecision.Skip;

        return lastDecision = OperationDecision.Report;
    }

    /// <summary>
    /// Reports the operator when no path is pending or the last stored decision was Report.
    /// Otherwise, it queues the operator for the next flush.
    /// </summary>
    private void EnqueueOrReport(PdfOperator op, PdfBasicObject[] operands)
    {
        // Outside FixInvalid mode pathPending stays false, so this always reports there. In
        // FixInvalid mode the default branches are reached only through Postpone, so the operator
        // is queued.
        if (lastDecision == OperationDecision.Report || !pathPending)
        {
            ReportInvalidPosition(op, operands);
            return;
        }

        Enqueue(op, operands);
    }

    /// <summary>
    /// The operands are wrapped into a TypedValueChain headed by the operator;
    /// FlushPendingOperations reads that head through GetHead.
    /// </summary>
    private void Enqueue(PdfOperator op, PdfBasicObject[] operands)
    {
        pendingOperations.Add(new TypedValueChain(op, PdfOperandList.Wrap(operands)));
    }

    /// <summary>
    /// Reports an operator that should have appeared but never did. It carries no operands, and the
    /// error number comes from the operator's handler.
    /// </summary>
    private void ReportMissing(PdfOperator op)
    {
        ReportError(op, null, new NamedReference(ErrorCode.InvalidOperation, ContentFormatter.FormatName3(OperatorDispatch.ToOperatorString(op)), OperatorDispatch.GetOperatorHandler(op).GetErrorNumber()));
    }

    /// <summary>
    /// The message is built from the description of the current contentKind, so the report names
    /// the state in which the operator was misplaced.
    /// </summary>
    private void ReportInvalidPosition(PdfOperator op, PdfBasicObject[] operands)
    {
        ReportError(op, operands, new NamedReference(ErrorCode.InvalidOperation, ContentFormatter.FormatNumber(EnumHelpers.GetDescription(contentKind)), 121));
    }

    /// <summary>
    /// Uses the default not-allowed message; SetGraphicsState passes its own message through the
    /// overload below.
    /// </summary>
    private void ReportNotAllowed(PdfOperator op, PdfBasicObject[] operands)
    {
        ReportNotAllowed(op, ResourceStrings.ResolveString(1898140405), operands);
    }

    private void ReportNotAllowed(PdfOperator op, string message, PdfBasicObject[] operands)
    {
        ReportError(op, operands, new NamedReference(ErrorCode.InvalidOperation, message, 181));
    }

    /// <summary>
    /// Builds a message that names the offending operator and the expected opening operators. Each
    /// name is wrapped in the same resolved quote string, and the expected names are joined with
    /// another resolved separator. The error number comes from the offending operator's handler.
    /// </summary>
    private void ReportUnpaired(PdfOperator op, PdfOperator[] expected)
    {
        var quote = ResourceStrings.ResolveString(1898420869);
        var expectedNames = FormatHelpers.JoinItems(expected.Select(o => ResourceStrings.ResolveString(1898420869) + OperatorDispatch.ToOperatorString(o) + ResourceStrings.ResolveString(1898420869)), ResourceStrings.ResolveString(1898437567), false);
        ReportError(op, null, new NamedReference(ErrorCode.InvalidOperation, ContentFormatter.FormatOperatorPair(quote + OperatorDispatch.ToOperatorString(op) + quote, expectedNames), OperatorDispatch.GetOperatorHandler(op).GetErrorNumber()));
    }

    /// <summary>
    /// Only ReportInvalid forwards errors to the inner writer; FixInvalid and any other mode throw
    /// WrappedPdfException, so a report reached in FixInvalid mode throws.
    /// </summary>
    private void ReportError(PdfOperator op, PdfBasicObject[] operands, NamedReference reference)
    {
        var operation = new TypedValueChain(op, PdfOperandList.Wrap(operands));
        if (fixMode == ContentFixMode.ReportInvalid)
        {
            ReportError(operation, reference);
            return;
        }

        throw new WrappedPdfException(operation, reference);
    }

    /// <summary>
    /// Writes zero metrics of the kind that matches isColored and leaves the header state. The
    /// checks and Dispose call it when FixInvalid must supply a missing header.
    /// </summary>
    private void WriteGlyphHeader()
    {
        // The state changes before the write, and the write goes straight to the inner writer,
        // bypassing CheckGlyphMetrics.
        contentKind = Type3ContentKind.PageDescriptionLevel;
        if (isColored)
        {
            writer.SetGlyphWidth(0d, 0d);
            return;
        }

        writer.SetGlyphWidthAndBox(0d, 0d, 0d, 0d, 0d, 0d);
    }
}
